/*
 * Mirrors the Serialize and Deserialize overloads of XmlSerializer with T in place of object, so
 * callers need no casts.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MelveVia.Framework.Api.Serializers
{
    public interface IXmlSerializer<T>
    {
        /// <summary>
        /// Overloads choose the output target; the namespaces argument supplies the prefixes
        /// written to the XML.
        /// </summary>
        void Serialize(TextWriter textWriter, T o);
        void Serialize(TextWriter textWriter, T o, XmlSerializerNamespaces namespaces);
        void Serialize(Stream stream, T o);
        void Serialize(Stream stream, T o, XmlSerializerNamespaces namespaces);
        void Serialize(XmlWriter xmlWriter, T o);
        void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces);
        void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces, string encodingStyle);
        void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces, string encodingStyle, string id);

        /// <summary>
        /// Each overload reads one T; events report unknown nodes, attributes or elements met while
        /// reading.
        /// </summary>
        T Deserialize(Stream stream);
        T Deserialize(TextReader textReader);
        T Deserialize(XmlReader xmlReader);
        T Deserialize(XmlReader xmlReader, XmlDeserializationEvents events);
        T Deserialize(XmlReader xmlReader, string encodingStyle);
        T Deserialize(XmlReader xmlReader, string encodingStyle, XmlDeserializationEvents events);
    }
}
