namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the availability of a host via LDAP contact.
    /// </summary>
    public enum HostStatus
    {
        /// <summary>
        /// The specified state is not known, used as a default in the event of an unexpected failure
        /// </summary>
        NotSpecified,

        /// <summary>
        /// The LDAP bind operation timed out
        /// </summary>
        Offline,

        /// <summary>
        /// The specified credentials for the LDAP bind invalid
        /// </summary>
        IncorrectCredential,

        /// <summary>
        /// The LDAP bind operation succeeded
        /// </summary>
        Online,

        /// <summary>
        /// The specified distinguished name is invalid for the host
        /// </summary>
        IncorrectDn
    }
}
