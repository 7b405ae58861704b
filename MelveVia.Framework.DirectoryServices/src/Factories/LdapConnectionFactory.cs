/*
 * Builds a bound LdapConnection to the host from its authentication mode, which picks the endpoint
 * form and the credential. NotSpecified and Manual pass host name and port as separate identifier
 * arguments with the host's user, password and domain. Windows and Password pass one "host:port"
 * string. Windows takes the process's default credentials for that LDAP URI, and Password uses the
 * explicit user, password and domain.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices.Protocols;
using System.Net;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Values;

namespace MelveVia.Framework.DirectoryServices.Factories
{
    [ExcludeFromCodeCoverage]
    internal class LdapConnectionFactory : ILdapConnectionFactory
    {
        /// <summary>
        /// Returns a connection that is already bound, so bind failures surface here. The caller
        /// owns the connection and must dispose it.
        /// </summary>
        public LdapConnection Create(DirectoryServicesHost host)
        {
            LdapDirectoryIdentifier? ldap = null;
            NetworkCredential? credential = null;
            // An unlisted mode leaves both ldap and credential null, and they are passed on to the
            // connection and Bind as they are.
            switch (host.AuthenticationMode)
            {
                case DirectoryServicesAuthenticationMode.NotSpecified:
                case DirectoryServicesAuthenticationMode.Manual:
                    ldap = new LdapDirectoryIdentifier(host.HostName, host.Port);
                    credential = new NetworkCredential(host.User, host.Password, host.Domain);
                    break;
                case DirectoryServicesAuthenticationMode.Windows:
                    ldap = new LdapDirectoryIdentifier($"{host.HostName}:{host.Port}");
                    // The credential comes from CredentialCache.DefaultCredentials for the "LDAP"
                    // scheme, so the bind runs as the current process identity, not as host.User.
                    credential =
                        CredentialCache.DefaultCredentials.GetCredential(
                            new Uri($"LDAP://{host.HostName}:{host.Port}"),
                            "LDAP");
                    break;
                case DirectoryServicesAuthenticationMode.Password:
                    ldap = new LdapDirectoryIdentifier($"{host.HostName}:{host.Port}");
                    credential = new NetworkCredential(host.User, host.Password, host.Domain);
                    break;
            }

            // Every mode uses LDAP v3 with Negotiate, and signing and sealing are requested
            // regardless of mode.
            var conn = new LdapConnection(ldap)
            {
                SessionOptions = {ProtocolVersion = 3, Signing = true, Sealing = true},
                AuthType = AuthType.Negotiate
            };
            // Binding here means the caller gets either a bound connection or an exception, never
            // an unbound connection.
            try
            {
                conn.Bind(credential);
            }
            catch
            {
                // The caller never receives a connection whose bind failed, so it is disposed here
                // before the original exception is rethrown.
                conn.Dispose();
                throw;
            }
            return conn;
        }
    }
}
