namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using MelveVia.ADSync.Api.Models;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class defines the format of a Manage CLM API request
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("request")]
    public class ManageRequest : IEncryptable
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageRequest"/>
        /// </summary>
        public ManageRequest()
        {
        }

        /// <summary>
        /// Gets or sets a set of encryptable actions
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("action")]
        [System.Xml.Serialization.XmlArray("actions")]
        public List<ManageAction> Actions { get; set; } = new List<ManageAction>();

        /// <summary>
        /// Gets or sets whether this request is encrypted or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("encrypted")]
        public bool Encrypted { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the request
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("id")]
        [Encryptable]
        public string Id { get; set; }
    }
}
