/*
 * AutoMapper converter that derives an ObjectClass, a primary class plus additional classes, from
 * the comma-separated user or group class list on a filter's domain, choosing the list by the
 * field enum T. User lists are searched by a fixed priority, while group lists take their first
 * entry as primary. When the list is empty, built-in class names are used.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Api.Models;
using MelveVia.Framework.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveVia.ADSync.DirectoryServices.Converters
{
    internal class FilterToObjectClassConverter<T> : ITypeConverter<Filter<T>, ObjectClass> where T: Enum
    {
        public FilterToObjectClassConverter()
        {
        }

        public ObjectClass Convert(Filter<T> source, ObjectClass destination, ResolutionContext context)
        {
            var result = destination ?? new ObjectClass();

            List<string> userClasses;

            // The branch is picked by the field enum T through TokenOf<T>. A T matching neither
            // case returns result without changes.
            switch (default(TokenOf<T>))
            {
                case TokenOf<UserField> _:
                {
                    // The list is split on commas, entries are trimmed and empty ones dropped; a
                    // null UserClass gives an empty list.
                    userClasses = source.Domain.UserClass?.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();

                    // Priority is person, then organizationalPerson, then contact, then the first
                    // class that isn't user, then any class. For example "user, contact, top"
                    // gives contact with [user, top]; a list of just "user" gives user with none.
                    if (SetFromList(result, userClasses, s => s == @"person") || SetFromList(result, userClasses, s => s == @"organizationalPerson") ||
                        SetFromList(result, userClasses, s => s == @"contact") || SetFromList(result, userClasses, s => s != @"user") || SetFromList(result, userClasses, s => true))
                    {
                        break;
                    }

                    // Reached only when the user class list is empty.
                    result.PrimaryClass = @"person";
                    result.AdditionalClasses = new[] { @"organizationalPerson", @"user", @"contact" };
                    break;
                }
                case TokenOf<GroupField> _:
                {
                    var groupClasses = source.Domain.GroupClass?.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();

                    // "group, top" gives group with [top]; when the list is empty, the primary is
                    // group and AdditionalClasses keeps its previous value.
                    if (groupClasses.Any())
                    {
                        result.PrimaryClass = groupClasses.First();
                        result.AdditionalClasses = groupClasses.Skip(1).ToArray();
                    }
                    else {
                        result.PrimaryClass = @"group";
                    }
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the first class matching func as primary and removes only that first occurrence
        /// from the list. The remaining classes become the additional classes. Returns false and
        /// leaves destination unchanged when nothing matches.
        /// </summary>
        private static bool SetFromList(ObjectClass destination, List<string> classes,
            Func<string, bool> func)
        {
            var result = false;
            var primaryClass = classes.FirstOrDefault(func);

            if (primaryClass.IsNotNullOrEmpty())
            {
                destination.PrimaryClass = primaryClass;
                classes.Remove(primaryClass);
                destination.AdditionalClasses = classes.ToArray();
                result = true;
            }

            return result;
        }
    }
}
