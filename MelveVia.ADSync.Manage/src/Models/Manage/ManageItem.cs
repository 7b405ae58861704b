/*
 * Binds one typed item: the type attribute, a primary flag and the element text. The primary flag
 * is the only field not marked Encryptable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Attributes;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    public class ManageItem
    {
        [XmlAttribute("type")]
        [Encryptable]
        public string Type { get; set; }

        [XmlAttribute("primary")]
        public bool Primary { get; set; }

        [Encryptable]
        [XmlText]
        public string Value { get; set; }
    }
}
