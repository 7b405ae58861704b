/*
 * Deserializes the LDAP settings block of the Manage options: connection details, DN templates,
 * account attributes and group sync settings, each bound to a named XML element. The profile maps
 * this object to a list of user mapping fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Models.Mappings;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class ManageLdapOptions
    {

        /// <summary>
        /// Defaults to true when the element is missing; autoResolveHostName below does the same.
        /// </summary>
        [XmlElement("useLdapServer")]
        public bool UseLdapServer { get; set; } = true;

        /// <summary>
        /// Repeated dn elements fill this array directly. It starts as an empty array rather than
        /// null.
        /// </summary>
        [XmlElement("dn")]
        public ManageDn[] DnTemplates { get; set; } = Array.Empty<ManageDn>();

        [XmlElement("autoResolveHostName")]
        public bool AutoResolveHostName { get; set; } = true;

        [XmlElement("ldapServer")]
        public string LdapServer { get; set; }

        /// <summary>
        /// A missing ldapPort element leaves 0.
        /// </summary>
        [XmlElement("ldapPort")]
        public int LdapPort { get; set; }

        [XmlElement("useSSL")]
        public bool UseSsl { get; set; }

        [XmlElement("ldapId")]
        public string LdapId { get; set; }

        [XmlElement("ldapPassword")]
        public string LdapPassword { get; set; }

        [XmlElement("ldapRootDn")]
        public string LdapRootDn { get; set; }

        [XmlElement("cn")]
        public string Cn { get; set; }

        [XmlElement("objectClass")]
        public string ObjectClass { get; set; }

        [XmlElement("passwordType")]
        public string PasswordType { get; set; }

        /// <summary>
        /// Repeated attribute elements are bound without a wrapper. Unlike DnTemplates, this array
        /// and the other mapping arrays have no initializer.
        /// </summary>
        [XmlElement("attribute")]
        public VelocityMapping[] Attributes { get; set; }

        [XmlElement("ldapUser")]
        public string User { get; set; }

        [XmlElement("ldapDomain")]
        public string Domain { get; set; }

        [XmlElement("autoCreateOrgUnits")]
        public bool AutoCreateOrgUnits { get; set; }

        /// <summary>
        /// Defaults to the object class name group when the element is absent.
        /// </summary>
        [XmlElement("groupObjectClass")]
        public string GroupObjectClass { get; set; } = "group";

        [XmlElement("outboundGroupAttribute")]
        public VelocityMapping[] OutboundGroupAttributes { get; set; }

        [XmlElement("outboundMemberAttribute")]
        public VelocityMapping[] OutboundMemberAttributes { get; set; }

        [XmlElement("ldapGroupFilter")]
        public string LdapGroupFilter { get; set; }

        [XmlElement("ldapGroupChangeCondition")]
        public string LdapGroupChangeCondition { get; set; }

        [XmlElement("ldapGroupChangeField")]
        public string LdapGroupChangeField { get; set; }

        [XmlElement("groupAttribute")]
        public VelocityMapping[] GroupAttributes { get; set; }
    }
}
