namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class defines the format of a Manage CLM API user account
    /// </summary>
    [Serializable()]
    public class ManageUser
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageUser"/>
        /// </summary>
        public ManageUser()
        {
        }

        /// <summary>
        /// Gets or sets the named items for the user
        /// </summary>
        [System.Xml.Serialization.XmlElement("item")]
        public List<ManageNamedItem> Items { get; set; } = new List<ManageNamedItem>();

        /// <summary>
        /// Gets or sets the addresses for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("addresses")]
        [System.Xml.Serialization.XmlArrayItem("item")]
        public List<ManageItem> Addresses { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the email addresses for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("emails")]
        [System.Xml.Serialization.XmlArrayItem("item")]
        public List<ManageItem> Emails { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the IM addresses for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("imAddresses")]
        [System.Xml.Serialization.XmlArrayItem("item")]
        public List<ManageItem> ImAddresses { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the organizations for the user
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("organization")]
        [System.Xml.Serialization.XmlArray("organizations")]
        public List<ManageOrganization> Organizations { get; set; } = new List<ManageOrganization>();

        /// <summary>
        /// Gets or sets the passwords for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("passwords")]
        [System.Xml.Serialization.XmlArrayItem("password")]
        public List<ManagePassword> Passwords { get; set; } = new List<ManagePassword>();

        /// <summary>
        /// Gets or sets the other people attached to the user account
        /// </summary>
        [System.Xml.Serialization.XmlArray("people")]
        [System.Xml.Serialization.XmlArrayItem("person")]
        public List<ManageItem> People { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the phone numbers for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("phoneNumbers")]
        [System.Xml.Serialization.XmlArrayItem("item")]
        public List<ManageItem> PhoneNumbers { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the websites for the user
        /// </summary>
        [System.Xml.Serialization.XmlArray("websites")]
        [System.Xml.Serialization.XmlArrayItem("item")]
        public List<ManageItem> Websites { get; set; } = new List<ManageItem>();

        /// <summary>
        /// Gets or sets the user's skills
        /// </summary>
        [System.Xml.Serialization.XmlArray("skills")]
        [System.Xml.Serialization.XmlArrayItem("string")]
        public List<ManageSkill> Skills { get; set; }

        /// <summary>
        /// Gets or sets the user's id
        /// </summary>
        [System.Xml.Serialization.XmlElement("id")]
        [Encryptable]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the user's google id
        /// </summary>
        [System.Xml.Serialization.XmlElement("googleId")]
        public string GoogleId { get; set; }

        /// <summary>
        /// Gets or sets the user's domain
        /// </summary>
        [System.Xml.Serialization.XmlElement("domain")]
        [Encryptable]
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the user's sex
        /// </summary>
        [System.Xml.Serialization.XmlElement("sex")]
        [Encryptable]
        public string Sex { get; set; }

        /// <summary>
        /// Gets or sets the user's name
        /// </summary>
        [System.Xml.Serialization.XmlElement("name")]
        public ManageName Name { get; set; }

        /// <summary>
        /// Gets or sets the user's notes
        /// </summary>
        [System.Xml.Serialization.XmlElement("notes")]
        [Encryptable]
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the user's organizational unit
        /// </summary>
        [System.Xml.Serialization.XmlElement("ou")]
        [Encryptable]
        public string Ou { get; set; }
    }
}
