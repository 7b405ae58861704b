/*
 * Binds the name, description and mail elements of a group update. Each field is marked
 * Encryptable.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Attributes;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [ExcludeFromCodeCoverage]
    public class ManageGroupUpdate
    {
        [XmlElement("name")]
        [Encryptable]
        public string Name { get; set; }

        [XmlElement("description")]
        [Encryptable]
        public string Description { get; set; }

        [XmlElement("mail")]
        [Encryptable]
        public string Mail { get; set; }

    }
}
