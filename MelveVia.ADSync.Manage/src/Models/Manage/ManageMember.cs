/*
 * Describes one group membership as XML attributes: the group and the member by distinguished name
 * and SID, plus the member's object class, email address and principal name, and any extra
 * name-value pairs. Every string attribute here is marked Encryptable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Attributes;

#nullable enable
namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    public class ManageMember
    {
        [Encryptable]
        [XmlAttribute("groupDistinguishedName")]
        public string? GroupDistinguishedName { get; set; }

        [Encryptable]
        [XmlAttribute("memberDistinguishedName")]
        public string? MemberDistinguishedName { get; set; }

        
        [XmlAttribute("groupObjectSid")]
        [Encryptable]
        public string? GroupObjectSid { get; set; }

        [Encryptable]
        [XmlAttribute("memberObjectSid")]
        public string? MemberObjectSid { get; set; }

        [Encryptable]
        [XmlAttribute("objectClass")]
        public string? ObjectClass { get; set; }

        [Encryptable]
        [XmlAttribute("emailAddress")]
        public string? EmailAddress { get; set; }

        /// <summary>
        /// The XML attribute name is part of the wire format, so renaming it changes what existing
        /// documents bind to.
        /// </summary>
        [Encryptable]
        [XmlAttribute("userPrincipleName")]
        public string? UserPrincipleName { get; set; }

        /// <summary>
        /// The pairs sit inside a nameValues wrapper element, one pair element each.
        /// </summary>
        [XmlArray("nameValues")]
        [XmlArrayItem("pair")]
        public List<ManageEncryptedNameValuePair>? Values { get; set; }
    }
}
