/*
 * Declares a password update for one entry, found by host, search base and distinguished name.
 */
using MelveVia.ADSync.Api.Models;

namespace MelveVia.ADSync.Api.Facades
{
    public interface IUserFacade
    {
        void UpdateUserPasswordUnicode(HostDetails hostDetails, string searchBase, string distinguishedName, string password);
    }
}
