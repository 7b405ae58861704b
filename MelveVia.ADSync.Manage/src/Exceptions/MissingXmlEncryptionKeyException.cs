/*
 * Declares a public exception whose type alone signals the failure: it takes no message and adds
 * no fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.ADSync.Manage.Exceptions;

[Serializable]
[ExcludeFromCodeCoverage]
public class MissingXmlEncryptionKeyException : Exception
{
    public MissingXmlEncryptionKeyException()
    {
    }

    /// <summary>
    /// Deserialization constructor; everything it restores lives in Exception.
    /// </summary>
    protected MissingXmlEncryptionKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
