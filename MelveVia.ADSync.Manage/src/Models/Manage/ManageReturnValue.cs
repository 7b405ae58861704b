namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;

    /// <summary>
    /// Class defines the format of return value objects in manage WMS files
    /// </summary>
    [Serializable()]
    public class ManageReturnValue
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageReturnValue"/>
        /// </summary>
        public ManageReturnValue()
        {
        }

        /// <summary>
        /// Gets or sets the value portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlText]
        [Encryptable]
        public string Value { get; set; }
    }
}
