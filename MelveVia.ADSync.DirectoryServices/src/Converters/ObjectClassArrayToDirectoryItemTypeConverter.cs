/*
 * Reduces an entry's list of object class names to one DirectoryItemTypes value by testing for a
 * fixed series of class names in turn and returning on the first one present. It keeps no state
 * between calls.
 */
using System;
using System.Linq;

using AutoMapper;

using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Models;

namespace MelveVia.ADSync.DirectoryServices.Converters
{
    /// <summary>
    /// Checks are ordered and the first hit wins, case-insensitively; e.g. computer objects also
    /// carry user classes but map to Computer.
    /// </summary>
    internal class ObjectClassArrayToDirectoryItemTypeConverter : ITypeConverter<ObjectClassArray, DirectoryItemTypes>
    {
        #region Constructors and Destructors

        public ObjectClassArrayToDirectoryItemTypeConverter()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each test is an exact, case-insensitive match on a whole element, so "COMPUTER" counts
        /// but a name that merely contains a listed class does not.
        /// </summary>
        public DirectoryItemTypes Convert(ObjectClassArray source, DirectoryItemTypes destination, ResolutionContext resolutionContext)
        {
            if (source.Contains("computer", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.Computer;
            }

            if (source.Contains("organizationalUnit", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.OrganisationalUnit;
            }

            if (source.Contains("contact", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.Contact;
            }

            if (source.Contains("container", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.Container;
            }

            // For example, {"top", "builtinDomain"} matches no test here, because "builtinDomain"
            // is not equal to "builtin", so it falls through to Other.
            if (source.Contains("builtin", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.BuiltIn;
            }

            if (source.Contains("domainDns", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.DomainDns;
            }

            // Group is tested before User, so a list holding both "group" and "user" maps to
            // Group.
            if (source.Contains("group", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.Group;
            }

            if (source.Contains("foreignSecurityPrincipal", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.ForeignSecurityPrincipal;
            }

            // For example, {"top", "person", "user"} gives User only because none of the earlier
            // classes is present.
            if (source.Contains("user", StringComparer.InvariantCultureIgnoreCase))
            {
                return DirectoryItemTypes.User;
            }

            // Classes with no match in the list above fall through to Other.
            return DirectoryItemTypes.Other;
        }

        #endregion
    }
}
