/*
 * Exceptions for an offline host, invalid host credentials, an unknown user and a missing object.
 * Each builds its message from the value it is given and keeps that value in a read-only property
 * that callers can inspect.
 */
using System;

namespace MelveVia.ADSync.Api.Exceptions
{
    public class HostOfflineException : Exception
    {
        public HostOfflineException(string host) : base($"The host {host} is offline.") => Host = host;

        public string Host { get; }
    }

    public class HostCredentialsInvalidException : Exception
    {
        public HostCredentialsInvalidException(string host) : base($"The credentials for host {host} are invalid.") => Host = host;

        public string Host { get; }
    }

    public class UserUnknownException : Exception
    {
        public UserUnknownException(string identifier) : base($"The user {identifier} is unknown.") => Identifier = identifier;

        public string Identifier { get; }
    }

    public class ObjectNotFoundException : Exception
    {
        /// <summary>
        /// Because the reads use ?., a null identifier still builds a message, with both parts left
        /// blank, and Identifier then stays null.
        /// </summary>
        public ObjectNotFoundException(Models.ObjectIdentifier identifier)
            : base($"The object {identifier?.Identifier} ({identifier?.DistinguishedName}) was not found.") => Identifier = identifier;

        public Models.ObjectIdentifier Identifier { get; }
    }
}
