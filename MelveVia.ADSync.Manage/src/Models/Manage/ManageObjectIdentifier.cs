namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class containing attributes which indentify an object
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ManageObjectIdentifier
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageObjectIdentifier"/>
        /// </summary>
        public ManageObjectIdentifier()
        {
        }

        /// <summary>
        /// Defaults to empty rather than null, so an identifier built without a SID still carries a
        /// value for the encryption pass and for serialisation.
        /// </summary>
        private string objectSid = string.Empty;

        /// <summary>
        /// Gets or sets the object SID
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("objectSid")]
        [Encryptable]
        public string ObjectSid { get => objectSid; set => objectSid = value; }

        /// <summary>
        /// Also starts empty, so callers can read it without a null check.
        /// </summary>
        private string distinguishedName = string.Empty;

        /// <summary>
        /// Gets or sets the Distinguished Name of the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("distinguishedName")]
        [Encryptable]
        public string DistinguishedName { get => distinguishedName; set => distinguishedName = value; }

        /// <summary>
        /// Starts empty like the other identifier fields; serialised as the "identifier" attribute,
        /// not "id".
        /// </summary>
        private string id = string.Empty;

        /// <summary>
        /// Gets or sets an identifier for the object
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("identifier")]
        [Encryptable]
        public string Id { get => id; set => id = value; }
    }
}
