/*
 * Protect returns protected bytes and hands back entropy through its out parameter, and Unprotect
 * takes both back; both default to LocalMachine scope.
 */
namespace MelveVia.Framework.Cryptography.Api.Services
{
    public interface IProtectDataService
    {
        byte[] Protect(string data, out byte[] entropy, ProtectionScope scope = ProtectionScope.LocalMachine);
        string Unprotect(byte[] data, byte[] entropy, ProtectionScope scope = ProtectionScope.LocalMachine);
    }
}
