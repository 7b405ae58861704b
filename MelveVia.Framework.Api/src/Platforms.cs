/*
 * Holds platform name constants; the only one defined is windows.
 */
namespace MelveVia.Framework.Api
{
    public static class Platforms
    {
        public const string WINDOWS = "windows";
    }
}
