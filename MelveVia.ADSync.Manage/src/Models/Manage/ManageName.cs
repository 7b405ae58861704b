namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;

    /// <summary>
    /// Class defines the format of person name objects in manage WMS files
    /// </summary>
    [Serializable()]
    public class ManageName
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageName"/>
        /// </summary>
        public ManageName()
        {
        }

        /// <summary>
        /// Gets or sets the title value of the name
        /// </summary>
        [System.Xml.Serialization.XmlElement("title")]
        [Encryptable]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the family name value of the name
        /// </summary>
        [System.Xml.Serialization.XmlElement("familyName")]
        [Encryptable]
        public string FamilyName { get; set; }

        /// <summary>
        /// Gets or sets the given name value of the name
        /// </summary>
        [System.Xml.Serialization.XmlElement("givenName")]
        [Encryptable]
        public string GivenName { get; set; }

        /// <summary>
        /// Gets or sets the full name value of the name
        /// </summary>
        [System.Xml.Serialization.XmlElement("fullName")]
        [Encryptable]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the suffix value of the name
        /// </summary>
        [System.Xml.Serialization.XmlElement("suffix")]
        [Encryptable]
        public string Suffix { get; set; }
    }
}
