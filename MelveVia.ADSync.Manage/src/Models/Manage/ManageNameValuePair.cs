namespace MelveVia.ADSync.Manage.Models.Manage
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class defines the format of name value objects in manage WMS files
    /// </summary>
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class ManageNameValuePair
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageNameValuePair"/>
        /// </summary>
        public ManageNameValuePair()
        {
        }

        /// <summary>
        /// Gets or sets the name portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlText]
        public string Value { get; set; }
    }
}
