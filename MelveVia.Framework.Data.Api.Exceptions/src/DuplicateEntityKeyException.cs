/*
 * Exception whose message and settable Key property both report a key of type T that is
 * duplicated.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.Framework.Data.Api.Exceptions
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class DuplicateEntityKeyException<T> : Exception
    {
        public T Key { get; set; }

        /// <summary>
        /// The key is formatted into the message through its ToString, so a null key leaves an
        /// empty slot and the message reads "Duplicate key .".
        /// </summary>
        public DuplicateEntityKeyException(T key)
            : base($"Duplicate key {key}.")
        {
            Key = key;
        }

        protected DuplicateEntityKeyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
