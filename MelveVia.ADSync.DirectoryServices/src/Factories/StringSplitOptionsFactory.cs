using System;
using MelveVia.ADSync.Api.Models.Fields;

namespace MelveVia.ADSync.DirectoryServices.Factories
{
    /// <summary>
    /// How a lookup template's output is split into values: entries are trimmed when the field
    /// trims whitespace, and empty entries are dropped unless the field allows them.
    /// </summary>
    internal static class StringSplitOptionsFactory
    {
        public static StringSplitOptions Create<T>(LookupMappingField<T> field) where T : Enum => Create(field.TrimWhitespace, field.EmptyAllowed);

        public static StringSplitOptions Create(MemberLookupMappingField field) => Create(field.TrimWhitespace, field.EmptyAllowed);

        private static StringSplitOptions Create(bool trimWhitespace, bool emptyAllowed) =>
            (trimWhitespace ? StringSplitOptions.TrimEntries : StringSplitOptions.None) |
            (emptyAllowed ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
    }
}
