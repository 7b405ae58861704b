namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class defines the format of name value objects in manage WMS files
    /// </summary>
    [Serializable()]
    public class ManageNamedItem
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageNamedItem"/>
        /// </summary>
        public ManageNamedItem()
        {
        }

        /// <summary>
        /// Gets or sets the name portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        [Encryptable]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("type")]
        [Encryptable]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets whether this item is primary or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("primary")]
        public bool Primary { get; set; }

        /// <summary>
        /// Gets or sets the value portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("value")]
        [Encryptable]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets child items in the object heirarchy
        /// </summary>
        [System.Xml.Serialization.XmlElement("item")]
        public List<ManageNamedItem> Items { get; set; }

        /// <summary>
        /// Gets or sets a Dictionary lookup of child elements from this instance
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, ManageNamedItem> ItemMap { get; set; }
    }
}
