/*
 * Holds one name-value pair: the name as an attribute, the value as element text. Both are marked
 * Encryptable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Attributes;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class ManageEncryptedNameValuePair
    {
        [Encryptable]
        [XmlAttribute("name")]
        public string Name { get; set; }

        [Encryptable] 
        [XmlText]
        public string Value { get; set; }
    }
}
