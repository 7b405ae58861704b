/*
 * Each overload forwards its arguments unchanged to one inner serializer, and Deserialize casts
 * the object it returns to T, so callers get typed results.
 */
using System.Xml;
using System.Xml.Serialization;
using MelveVia.Framework.Api.Serializers;

namespace MelveVia.Framework.Services;

/// <summary>Hands on to System.Xml.Serialization.XmlSerializer for T.</summary>
internal class XmlSerializer<T> : IXmlSerializer<T>
{
    /// <summary>
    /// Built once per instance when that instance is created. A T that the XML serializer cannot
    /// handle therefore makes construction throw InvalidOperationException, rather than the first
    /// call.
    /// </summary>
    private readonly XmlSerializer _serializer = new(typeof(T));

    public void Serialize(TextWriter textWriter, T o) => _serializer.Serialize(textWriter, o);
    public void Serialize(TextWriter textWriter, T o, XmlSerializerNamespaces namespaces) => _serializer.Serialize(textWriter, o, namespaces);
    public void Serialize(Stream stream, T o) => _serializer.Serialize(stream, o);
    public void Serialize(Stream stream, T o, XmlSerializerNamespaces namespaces) => _serializer.Serialize(stream, o, namespaces);
    public void Serialize(XmlWriter xmlWriter, T o) => _serializer.Serialize(xmlWriter, o);
    public void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces) => _serializer.Serialize(xmlWriter, o, namespaces);
    public void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces, string encodingStyle) => _serializer.Serialize(xmlWriter, o, namespaces, encodingStyle);
    public void Serialize(XmlWriter xmlWriter, T o, XmlSerializerNamespaces namespaces, string encodingStyle, string id) => _serializer.Serialize(xmlWriter, o, namespaces, encodingStyle, id);

    /// <summary>
    /// Malformed XML, or a root element that does not match T, makes the inner call throw
    /// InvalidOperationException.
    /// </summary>
    public T Deserialize(Stream stream) => (T)_serializer.Deserialize(stream);
    public T Deserialize(TextReader textReader) => (T)_serializer.Deserialize(textReader);
    public T Deserialize(XmlReader xmlReader) => (T)_serializer.Deserialize(xmlReader);
    /// <summary>
    /// XmlDeserializationEvents lets the caller be told about unknown nodes, attributes and
    /// elements instead of having them skipped silently.
    /// </summary>
    public T Deserialize(XmlReader xmlReader, XmlDeserializationEvents events) => (T)_serializer.Deserialize(xmlReader, events);
    public T Deserialize(XmlReader xmlReader, string encodingStyle) => (T)_serializer.Deserialize(xmlReader, encodingStyle);
    public T Deserialize(XmlReader xmlReader, string encodingStyle, XmlDeserializationEvents events) => (T)_serializer.Deserialize(xmlReader, encodingStyle, events);
}
