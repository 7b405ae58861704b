/*
 * Checks an XML signature embedded in a document, and deserializes an XmlDocument into a typed
 * object.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace MelveVia.ADSync.Manage.Extensions
{
  internal static class XmlDocumentExtensions
  {
    public static bool VerifySignature(this XmlDocument xmlDocument, AsymmetricAlgorithm key)
    {
      var signedXml = new SignedXml(xmlDocument);
      var nodeList = xmlDocument.GetElementsByTagName(Constants.SIGNATURE_TAG);

      // The document needs at least one element with the signature tag; only the first one found
      // is loaded and checked.
      signedXml.LoadXml((XmlElement)nodeList[0]);

      return signedXml.CheckSignature(key);
    }

    public static T Deserialize<T>(this XmlDocument document)
    {
      var xmlSerializer = new XmlSerializer(typeof(T));
      // Reads straight from the document nodes, so the root element has to match what
      // XmlSerializer expects for T.
      using var nodeReader = new XmlNodeReader(document);
      return (T)xmlSerializer.Deserialize(nodeReader);
    }
  }
}
