/*
 * Declares an exception visible only inside its assembly, with just a parameterless constructor,
 * so it carries no message or inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace  MelveVia.ADSync.Manage.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    class ClearDataCacheFailureException : Exception
    {
        public ClearDataCacheFailureException()
        {
        }

        /// <summary>
        /// Restores the exception from serialized state, all of which the base class holds.
        /// </summary>
        protected ClearDataCacheFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
