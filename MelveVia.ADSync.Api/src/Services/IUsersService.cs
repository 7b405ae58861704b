/*
 * Declares setting the password of a user, found by distinguished name, through one host.
 */
using MelveVia.ADSync.Api.Models;

namespace MelveVia.ADSync.Api.Services
{
    public interface IUsersService
    {
        void UpdateUserPasswordUnicode(HostDetails hostDetails, string searchBase, string distinguishedName, string password);
    }
}
