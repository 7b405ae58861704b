/*
 * Builds a DirectoryEntry for a host, choosing the LDAP path and credentials by authentication
 * mode and then setting the bind flags. NotSpecified and Manual bind to the named server and port
 * with the domain-qualified user. Windows binds serverless as the process identity. Password binds
 * serverless with the domain-qualified user and password.
 */
using System.DirectoryServices;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Values;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.Extensions;

namespace MelveVia.Framework.DirectoryServices.Factories
{
    [SupportedOSPlatform("windows")]
    internal class DirectoryEntryFactory : IDirectoryEntryFactory
    {
        /// <summary>
        /// An unlisted mode keeps the parameterless entry. An empty searchBase binds to the host
        /// root for NotSpecified and Manual, and to RootDSE for the serverless modes.
        /// </summary>
        public DirectoryEntry CreateConnection(DirectoryServicesHost host, string searchBase = "")
        {
            // Kept as is for any mode the switch does not list, but it still gets the flags set
            // after the switch.
            DirectoryEntry entry = new DirectoryEntry();
            switch (host.AuthenticationMode)
            {
                case DirectoryServicesAuthenticationMode.NotSpecified:
                case DirectoryServicesAuthenticationMode.Manual:
                    string bindUri = searchBase.IsNotNullOrEmpty()
                        ? $"/{searchBase}"
                        : "";
                    entry = new DirectoryEntry($"LDAP://{host.HostName}:{host.Port}{bindUri}",
                        host.GetUserWithDomain(),
                        host.Password);
                    break;
                case DirectoryServicesAuthenticationMode.Windows:
                    // Without a searchBase the entry binds to RootDSE, so callers get the server's
                    // root metadata rather than a naming context.
                    entry = searchBase.IsNotNullOrEmpty()
                        ? new DirectoryEntry("LDAP://" + searchBase)
                        : new DirectoryEntry("LDAP://RootDSE");
                    break;
                case DirectoryServicesAuthenticationMode.Password:
                    entry = searchBase.IsNotNullOrEmpty()
                        ? new DirectoryEntry("LDAP://" + searchBase,
                            host.GetUserWithDomain(), host.Password)
                        : new DirectoryEntry("LDAP://RootDSE", host.GetUserWithDomain(),
                            host.Password);
                    break;
            }

            // Assignment replaces whatever type the constructor set, for every mode.
            // SecureSocketsLayer is then added on top only when the host sets UseSsl.
            entry.AuthenticationType = AuthenticationTypes.Secure | AuthenticationTypes.FastBind;
            if (host.UseSsl)
            {
                entry.AuthenticationType |= AuthenticationTypes.SecureSocketsLayer;
            }

            return entry;
        }
    }
}
