namespace MelveVia.ADSync.Manage.Resources.Strings
{
    internal static class Common
    {
        /// <summary>
        /// The header that carries the signed request parameters (read by ToAuthorizationHeaders).
        /// </summary>
        public const string HeaderApiKey = "WWW-Authenticate";
    }
}
