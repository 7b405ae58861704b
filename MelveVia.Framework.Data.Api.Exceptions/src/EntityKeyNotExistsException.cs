/*
 * Exception whose message and settable Key property both report a key of type T for which no
 * entity exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.Framework.Data.Api.Exceptions
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class EntityKeyNotExistsException<T> : Exception
    {
        public T Key { get; set; }

        /// <summary>
        /// The key is formatted into the message through its ToString, so a null key produces the
        /// message with an empty gap where the ID would be.
        /// </summary>
        public EntityKeyNotExistsException(T key)
            : base($"Entity ID {key} does't exist.")
        {
            Key = key;
        }

        protected EntityKeyNotExistsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
