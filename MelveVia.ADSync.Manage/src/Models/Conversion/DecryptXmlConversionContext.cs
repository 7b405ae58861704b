/*
 * Wraps a loaded XmlDocument so the mapper can build ManageRequest or ManageResponse.
 */
using System.Xml;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Models.Conversion
{
    public class DecryptXmlConversionContext
    {
        public XmlDocument XmlDocument { get; set; }
    }
}
