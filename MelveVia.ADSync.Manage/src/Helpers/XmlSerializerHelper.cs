/*
 * Converts objects to and from XML strings with XmlSerializer.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MelveVia.ADSync.Manage.Helpers
{
  internal static class XmlSerializerHelper
  {
    public static string Serialize<T>(T value)
    {
      var namespaces = new XmlSerializerNamespaces();
      // Mapping the empty prefix to the empty namespace keeps the default xmlns:xsi and xmlns:xsd
      // declarations out of the output.
      namespaces.Add(string.Empty, string.Empty);

      var xmlSerializer = new XmlSerializer(typeof(T));
      using var memoryStream = new MemoryStream();
      using var xmlWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

      xmlSerializer.Serialize(xmlWriter, value, namespaces);
      memoryStream.Flush();
      // The stream is rewound so the reader starts at the first byte written. StreamReader detects
      // the UTF-8 byte order mark and leaves it out of the returned text.
      memoryStream.Position = 0;

      using var streamReader = new StreamReader(memoryStream);
      return streamReader.ReadToEnd();
    }

    public static T Deserialize<T>(string xml)
    {
      var namespaces = new XmlSerializerNamespaces();
      namespaces.Add(string.Empty, string.Empty);

      var xmlSerializer = new XmlSerializer(typeof(T));
      // With DTD processing prohibited, any input that contains a DTD throws instead of being
      // deserialized.
      var reader = new XmlTextReader(new StringReader(xml)) { DtdProcessing = DtdProcessing.Prohibit };
      return (T)xmlSerializer.Deserialize(reader);
    }
  }
}
