/*
 * Holds the settings for reaching one directory server: host name, port, user, password and
 * domain, the authentication mode, and whether to use SSL. It is the value passed to
 * IDirectoryRepository.Connect.
 */
using System.Diagnostics.CodeAnalysis;
using MelveVia.Framework.DirectoryServices.Api.Values;

namespace MelveVia.Framework.DirectoryServices.Api.Models
{
    [ExcludeFromCodeCoverage]
    public class DirectoryServicesHost
    {
        public string Name { get; set; }
        public string HostName { get; set; }
        public int Port { get; set; }
        public string Password { get; set; }
        public string User { get; set; }
        public string Domain { get; set; }
        public DirectoryServicesAuthenticationMode AuthenticationMode { get; set; }
        public bool UseSsl { get; set; }
    }
}
