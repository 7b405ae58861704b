/*
 * Declares a public exception that reports its cause through its type rather than through a
 * message or inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.ADSync.Manage.Exceptions;

[Serializable]
[ExcludeFromCodeCoverage]
public class MissingXmlEncryptionMethodException : Exception
{
    public MissingXmlEncryptionMethodException()
    {
    }

    /// <summary>
    /// Hands serialized state to Exception unchanged, since this class adds no fields.
    /// </summary>
    protected MissingXmlEncryptionMethodException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
