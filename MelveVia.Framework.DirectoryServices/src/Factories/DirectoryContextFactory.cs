using System.DirectoryServices.ActiveDirectory;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Values;
using MelveVia.Framework.DirectoryServices.Extensions;

namespace MelveVia.Framework.DirectoryServices.Factories
{
    [SupportedOSPlatform("windows")]
    internal class DirectoryContextFactory : IDirectoryContextFactory
    {
        /// <summary>
        /// Manual targets one server at host:port with the domain-qualified user. Windows
        /// and any unlisted mode target the forest as the process identity. Password targets the
        /// forest with the plain user name.
        /// </summary>
        public DirectoryContext CreateContext(DirectoryServicesHost host)
        {
            return host.AuthenticationMode switch
            {
                DirectoryServicesAuthenticationMode.Manual => new DirectoryContext(
                    DirectoryContextType.DirectoryServer, $"{host.HostName}:{host.Port}", host.GetUserWithDomain(),
                    host.Password),
                DirectoryServicesAuthenticationMode.Windows => new DirectoryContext(
                    DirectoryContextType.Forest),
                DirectoryServicesAuthenticationMode.Password => new DirectoryContext(DirectoryContextType.Forest,
                    host.User, host.Password),
                _ => new DirectoryContext(DirectoryContextType.Forest)
            };
        }
    }
}
