namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the type of field mapping used when writing directory objects
    /// </summary>
    public enum MappingType
    {
        /// <summary>
        /// Default when no mapping type is set, so the field takes no part in mapping.
        /// </summary>
        NotSpecified,
        /// <summary>
        /// Mapping relates to the handling of Windows NTLM Password - not handled via Velocity
        /// </summary>
        Password,

        /// <summary>
        /// Mapping is executed via Velocity Template
        /// </summary>
        Velocity,

        /// <summary>
        /// Mapping directly between source and destination attribute names without transformation
        /// </summary>
        Direct,

        /// <summary>
        /// Mapping refers to the handling of members of an Active Directory group - not handled via Velocity
        /// </summary>
        Members
    }
}
