using MelveVia.ADSync.Api.Attributes;
using System.Linq;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// The fields that are supported for groups
    /// </summary>
    public enum GroupField
    {
        /// <summary>
        /// None specified
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Unique identifier from the source system. For Active Directory systems, objectSID will be used
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Identifier,

        /// <summary>
        /// Name of the group
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Name,

        /// <summary>
        /// A description of the group
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Description,

        /// <summary>
        /// Email address of the group
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Email,

        /// <summary>
        /// The objectSID of a user that has delegated control for the group. May be supplied by ManagedByDetails.
        /// </summary>
        [MappingType(MappingType.Velocity)]
        ManagedByObjectSid,

        /// <summary>
        /// The URL-Safe encoded style of ManagedByObjectSid
        /// </summary>
        [MappingType(MappingType.Velocity)]
        ManagedByObjectSid64,

        /// <summary>
        /// A concatenated string that represents the identity of the user in form: Machine Domain\GroupName
        /// </summary>
        [MappingType(MappingType.Velocity)]
        ManagedByDetails,

        /// <summary>
        /// True if the group has one or more members
        /// </summary>
        [MappingType(MappingType.Velocity)]
        HasMembers,

        /// <summary>
        /// The UPN (or UID, if criterion is specified as attribute name) of a user that has delegated control for the group. May be supplied by ManagedByDetails.
        /// </summary>
        [MappingType(MappingType.Velocity)]
        ManagedByUserPrincipalName,

        /// <summary>
        /// The mail (email address) of a user that has delegated control for the group. May be supplied by ManagedByDetails.
        /// </summary>
        [MappingType(MappingType.Velocity)]
        ManagedByMail,

        /// <summary>
        /// The date the directory entry was created
        /// </summary>
        [MappingType(MappingType.Velocity)]
        CreatedDate,
        /// <summary>
        /// The date the directory entry was most recently updated
        /// </summary>
        [MappingType(MappingType.Velocity)]
        UpdatedDate,

        /// <summary>
        /// For advanced mappings using velocity templates.  Allows writing directly into AD.
        /// </summary>
        [MappingType(MappingType.Velocity)]
        Velocity,

        /// <summary>
        /// Full Distinguished Name of the member
        /// </summary>
        [MappingType(MappingType.Members)]
        MemberName,

        /// <summary>
        /// Add a member DN to group
        /// </summary>
        MemberAdd,

        /// <summary>
        /// Remove a member DN from a group
        /// </summary>
        MemberRemove
    }
}
