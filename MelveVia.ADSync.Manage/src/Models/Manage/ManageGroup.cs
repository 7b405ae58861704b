/*
 * Describes one group by distinguished name and SID, with extra name-value pairs. Both scalar
 * attributes are marked Encryptable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Attributes;


#nullable enable
namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    public class ManageGroup
    {
        [XmlAttribute("distinguishedName")]
        [Encryptable]
        public string? DistinguishedName { get; set; }
        
        [XmlAttribute("objectSid")]
        [Encryptable]
        public string? ObjectSid { get; set; }

        /// <summary>
        /// The pairs sit inside a nameValues wrapper element, one pair element each.
        /// </summary>
        [XmlArray("nameValues")]
        [XmlArrayItem("pair")]
        public List<ManageEncryptedNameValuePair>? Values { get; set; }

    }
}
