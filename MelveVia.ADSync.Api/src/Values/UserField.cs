using MelveVia.ADSync.Api.Attributes;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Described the fields that are valid for users
    /// </summary>
    public enum UserField
    {
        /// <summary>
        /// Not specified - usually an error
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Special handling for setting Windows-based password hash, including Unicode buffer and noSAMcompatible account flag
        /// </summary>
        [MappingType(MappingType.Password)]
        Password,

        /// <summary>
        /// For advanced mappings using velocity templates.  Allows writing directly into AD.
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Velocity
    }
}
