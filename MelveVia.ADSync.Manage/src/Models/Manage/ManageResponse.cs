namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Models;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class defines the format of a Manage CLM API response
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("response")]
    public class ManageResponse : IEncryptable
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageResponse"/>
        /// </summary>
        public ManageResponse()
        {
        }

        /// <summary>
        /// Gets or sets the version of the API response
        /// </summary>
        [System.Xml.Serialization.XmlElement("version")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the set of results for the response
        /// </summary>
        [System.Xml.Serialization.XmlArray("results")]
        [System.Xml.Serialization.XmlArrayItem("result")]
        public List<ManageResult> Results { get; set; } = new List<ManageResult>();

        /// <summary>
        /// Gets or sets whether the response is encrypted or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("encrypted")]
        public bool Encrypted { get; set; }
    }
}
