/*
 * Defines a serializable exception whose only content is a message the caller supplies when it is
 * thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.Framework.DirectoryServices.Api.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class DirectoryEntryNotSetException : Exception
    {
        public DirectoryEntryNotSetException(string message) : base(message)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, for formatter-based runtime serialization.
        /// </summary>
        protected DirectoryEntryNotSetException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
