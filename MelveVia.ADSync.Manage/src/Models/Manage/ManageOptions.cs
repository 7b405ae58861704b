namespace MelveVia.ADSync.Manage.Models.Manage
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class defines the format of a Manage CLM API options file
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("options")]
    [ExcludeFromCodeCoverage]
    public class ManageOptions
    {
        /// <summary>
        /// Gets or sets the primary domain used to redirect requests to
        /// </summary>
        [System.Xml.Serialization.XmlElement("primaryDomain")]
        public string PrimaryDomain { get; set; }

        /// <summary>
        /// Gets or sets the shared secret used to encrypt inbound and outbound requests
        /// </summary>
        [System.Xml.Serialization.XmlElement("sharedSecret")]
        public string SharedSecret { get; set; }

        /// <summary>
        /// Gets or sets the URL to retrieve the public certificate from
        /// </summary>
        [System.Xml.Serialization.XmlElement("certUrl")]
        public string CertUrl { get; set; }

        /// <summary>
        /// Gets or sets the LDAP configuration
        /// </summary>
        [System.Xml.Serialization.XmlElement("ldap")]
        public ManageLdapOptions Ldap { get; set; }

        /// <summary>
        /// Gets or sets the account names configuration
        /// </summary>
        [System.Xml.Serialization.XmlElement("accountName")]
        public ManageAccountNameOptions AccountName { get; set; } = new ManageAccountNameOptions();

        /// <summary>
        /// Gets or sets the maximum parallelism allowed when executing requests
        /// </summary>
        [System.Xml.Serialization.XmlElement("maximumParallelism")]
        public int MaximumParallelism { get; set; } = 4;
    }
}
