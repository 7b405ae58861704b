using MelveVia.ADSync.Api.Attributes;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// The fields that are supported for members
    /// </summary>
    public enum MemberField
    {
        /// <summary>
        /// None specified
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Display name of the user
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Name,

        /// <summary>
        /// Email address of the user
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Email
    }
}
