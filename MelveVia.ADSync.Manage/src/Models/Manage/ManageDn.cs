/*
 * Binds a dn element: the ou attribute plus the element's text as the template.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [ExcludeFromCodeCoverage]
    public class ManageDn
    {
        [XmlAttribute("ou")]
        public string Ou { get; set; }

        [XmlText]
        public string Template { get; set; }
    }
}
