namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;

    /// <summary>
    /// Class defines the format of organization objects in manage WMS files
    /// </summary>
    [Serializable()]
    public class ManageOrganization
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageOrganization"/>
        /// </summary>
        public ManageOrganization()
        {
        }

        /// <summary>
        /// Gets or sets the company name
        /// </summary>
        [System.Xml.Serialization.XmlElement("company")]
        [Encryptable]
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the department name
        /// </summary>
        [System.Xml.Serialization.XmlElement("department")]
        [Encryptable]
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets the job title
        /// </summary>
        [System.Xml.Serialization.XmlElement("jobTitle")]
        [Encryptable]
        public string JobTitle { get; set; }

        /// <summary>
        /// Gets or sets the description value of the organization
        /// </summary>
        [System.Xml.Serialization.XmlElement("description")]
        [Encryptable]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the employment type
        /// </summary>
        [System.Xml.Serialization.XmlElement("employmentType")]
        [Encryptable]
        public string EmploymentType { get; set; }

        /// <summary>
        /// Gets or sets whether this organization record is primary or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("primary")]
        public bool Primary { get; set; }
    }
}
