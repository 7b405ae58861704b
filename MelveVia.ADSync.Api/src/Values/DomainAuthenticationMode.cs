namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the supported methods of authentication to a domain
    /// </summary>
    public enum DomainAuthenticationMode
    {
        /// <summary>
        /// Manual entry of credentials, for the domain to be managed
        /// </summary>
        Manual,

        /// <summary>
        /// The credentials of the windows user, for the current executing context. GMSA credentials
        /// </summary>
        Windows,

        /// <summary>
        /// Domain administrator credentials with a provided password.
        /// </summary>
        Password
    }
}
