/*
 * Names the scope passed to IProtectDataService when protecting or unprotecting data.
 */
namespace MelveVia.Framework.Cryptography.Api
{
    public enum ProtectionScope
    {
        CurrentUser = 0,
        LocalMachine = 1
    }
}
