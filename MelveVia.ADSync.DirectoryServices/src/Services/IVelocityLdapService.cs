using MelveVia.ADSync.Api.Models;

namespace MelveVia.ADSync.DirectoryServices.Services
{
    /// <summary>
    /// Directory access for templates and account-name generation; SetDomain names the domain
    /// whose first host the generation searches.
    /// </summary>
    public interface IVelocityLdapService
    {
        void SetDomain(DomainDetails domain);

        void Connect(HostDetails server, string searchBase);

        string GenerateAccountNameUsingShortName(string @base, string username, string distinguishedName);

        /// <summary>
        /// Without a delimiter the name is cut to length; with one, each segment is shortened in
        /// turn.
        /// </summary>
        string GenerateAccountNameUsingTruncate(string @base, string username, string distinguishedName, string delimiter = null, int maxIndex = 9);
    }
}
