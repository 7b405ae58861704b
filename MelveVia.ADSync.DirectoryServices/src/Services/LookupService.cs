namespace MelveVia.ADSync.DirectoryServices.Services
{
    /// <summary>
    /// Registered by AddDirectoryServices; nothing calls it yet, so it has no members.
    /// </summary>
    public interface ILookupService
    {
    }

    internal class LookupService : ILookupService
    {
    }
}
