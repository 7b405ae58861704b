/*
 * Extension helpers that turn a DirectoryServicesHost's settings into forms used for binding.
 * GetUserWithDomain joins the user and domain as user@domain. ToPrincipalContext chooses how the
 * domain context is opened based on the host's authentication mode.
 */
using System.DirectoryServices.AccountManagement;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Models;
using AM = System.DirectoryServices.AccountManagement;
using Values = MelveVia.Framework.DirectoryServices.Api.Values;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    public static class DirectoryServicesHostExtensions
    {
        public static string GetUserWithDomain(this DirectoryServicesHost host)
        {
            return host.User + "@" + host.Domain;
        }
        
        [SupportedOSPlatform("windows")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static PrincipalContext ToPrincipalContext(this DirectoryServicesHost host, string container)
        {
            // Manual binds to the explicit HostName with the stored credentials, and Password
            // binds to the domain name with them. Any other mode opens the domain context under
            // the current process identity, without explicit credentials.
            return host.AuthenticationMode switch
            {
                Values.DirectoryServicesAuthenticationMode.Manual => new PrincipalContext(ContextType.Domain, host.HostName, container, ContextOptions.Negotiate, host.User, host.Password),
                Values.DirectoryServicesAuthenticationMode.Password => new PrincipalContext(ContextType.Domain, host.Domain, container, ContextOptions.Negotiate, host.User, host.Password),
                _ => new PrincipalContext(ContextType.Domain, host.Domain, container)
            };
        }
    }
}
