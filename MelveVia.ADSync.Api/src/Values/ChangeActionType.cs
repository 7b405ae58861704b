using System.Linq;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the kind / action of change of an identity
    /// </summary>
    public enum ChangeActionType
    {
        /// <summary>
        /// Creation of a directory entry
        /// </summary>
        Creation,

        /// <summary>
        /// Deletion of a directory entry
        /// </summary>
        Deletion,

        /// <summary>
        /// Modification of directory membership / move to a new container 
        /// </summary>
        Move,

        /// <summary>
        /// Modification to directory entry name / old entry needs to be moved before new entry created
        /// </summary>
        Rename,

        /// <summary>
        /// A password has been set or used
        /// </summary>
        Password,

        /// <summary>
        /// An update to the directory entry is required
        /// </summary>
        Update,

        /// <summary>
        /// Adding a member to the group
        /// </summary>
        MemberAdd,

        /// <summary>
        /// Removing a member from the group
        /// </summary>
        MemberRemove
    }
}
