/*
 * Binds the generationType, delimiter and maxIndex XML attributes of an account-name options
 * element.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [ExcludeFromCodeCoverage]
    public class ManageAccountNameOptions
    {
        [XmlAttribute("generationType")]
        public AccountNameGenerationType GenerationType { get; set; }

        [XmlAttribute("delimiter")]
        public string Delimiter { get; set; }

        /// <summary>
        /// A missing maxIndex attribute leaves this at 0.
        /// </summary>
        [XmlAttribute("maxIndex")]
        public int MaxIndex { get; set; }
    }
}
