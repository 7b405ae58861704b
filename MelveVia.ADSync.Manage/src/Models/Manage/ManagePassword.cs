namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;

    /// <summary>
    /// Class defines the format of password objects in manage WMS files
    /// </summary>
    [Serializable()]
    public class ManagePassword
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManagePassword"/>
        /// </summary>
        public ManagePassword()
        {
        }

        /// <summary>
        /// Gets or sets the type value of the password
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("type")]
        [Encryptable]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the password
        /// </summary>
        [System.Xml.Serialization.XmlText]
        [Encryptable]
        public string Value { get; set; }
    }
}
