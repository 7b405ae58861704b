namespace MelveVia.ADSync.Manage.Models
{
    using System.Text.Json.Serialization;

    /// <summary>
    /// Classdefines the properties of a public certificate
    /// </summary>
    public class PublicCertificate
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="PublicCertificate"/>
        /// </summary>
        public PublicCertificate()
        {
        }

        /// <summary>
        /// The JSON key is spelled "certficateName" to match the payload the service returns;
        /// correcting the spelling here would leave this property unset.
        /// </summary>
        private string certificateName;

        /// <summary>
        /// Gets or sets the name of the certificate
        /// </summary>
        [JsonPropertyName("certficateName")]
        public string CertificateName { get => certificateName; set => certificateName = value; }

        /// <summary>
        /// Holds the PEM text exactly as received; no parsing happens in this class.
        /// </summary>
        private string x509CertificateInPemFormat;

        /// <summary>
        /// Gets or sets the reconsructed certificate data in PEM format
        /// </summary>
        [JsonPropertyName("x509CertificateInPemFormat")]
        public string X509CertificateInPemFormat { get => x509CertificateInPemFormat; set => x509CertificateInPemFormat = value; }
    }
}
