namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class containing a full 'old' query object description
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ManageObject
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageObject"/>
        /// </summary>
        public ManageObject()
        {
        }

        /// <summary>
        /// Gets or sets the Distinguished name of the query result
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("dn")]
        [Encryptable]
        public string DistinguishedName { get; set; }

        /// <summary>
        /// Gets or sets an array of values assocaited with the query result
        /// </summary>
        [System.Xml.Serialization.XmlElement("value")]
        public ManageEncryptedNameValuePair[] Values { get; set; }

        /// <summary>
        /// Gets or sets the sub-records of the current instance
        /// </summary>
        [System.Xml.Serialization.XmlElement("child")]
        public ManageObject[] Children { get; set; }
    }
}
