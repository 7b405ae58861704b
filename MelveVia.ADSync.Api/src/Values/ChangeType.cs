using System;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the type of a change
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// None specified - errors if found
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Object representing user
        /// </summary>
        User,

        /// <summary>
        /// Object representing group
        /// </summary>
        Group
    }
}
