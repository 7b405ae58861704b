namespace MelveVia.ADSync.Manage.Models.Validation
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;

    /// <summary>
    /// Class which defines an XML validation context
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class RequestXmlValidationContext
    {
        /// <summary>
        /// Excluded from JSON output by the attribute on its property, so a serialised context
        /// carries only certificates and headers.
        /// </summary>
        private XmlDocument document;
        /// <summary>
        /// Set from the fetched public certificates; may be null if none were assigned.
        /// </summary>
        private IEnumerable<PublicCertificate> certificates;
        /// <summary>
        /// Any dictionary may be supplied; this class neither copies nor validates the header
        /// values.
        /// </summary>
        private IDictionary<string, string> authorizationHeaders;

        /// <summary>
        /// Instantiates new classs instance of <see cref="RequestXmlValidationContext"/>
        /// </summary>
        public RequestXmlValidationContext()
        {
        }

        /// <summary>
        /// Gets the backing XML document
        /// </summary>
        [JsonIgnore]
        public XmlDocument Document { get => document; set => document = value; }

        /// <summary>
        /// Gets the found certificates
        /// </summary>
        public IEnumerable<PublicCertificate> Certificates { get => certificates; set => certificates = value; }

        /// <summary>
        /// Gets or sets any headers relating to authentication on the request
        /// </summary>
        public IDictionary<string, string> AuthorizationHeaders { get => authorizationHeaders; set => authorizationHeaders = value; }
    }
}
