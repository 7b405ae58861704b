/*
 * Marker attribute with no data that can be placed only on properties.
 */
using System;

namespace MelveVia.ADSync.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EncryptableAttribute : Attribute
    {
    }
}
