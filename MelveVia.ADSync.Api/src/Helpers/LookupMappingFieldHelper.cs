/*
 * Builds a deferred list of the field names named by placeholders in a template string. The
 * template is read only when the Lazy is first evaluated. Each placeholder kind is matched with a
 * regex from CompiledRegex and turned into a name. The names are then joined into one array
 * without duplicates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveVia.ADSync.Api.Helpers
{
    [ExcludeFromCodeCoverage]
    internal static class LookupMappingFieldHelper
    {
        /// <summary>
        /// The callback is not invoked here; it runs once, on the first access to the Lazy's Value.
        /// </summary>
        internal static Lazy<string[]> GenerateClientFieldsLazy(Func<string> fieldRetrieverFunc)
        {
            return new Lazy<string[]>(
                () =>
                {
                    var clientFieldRaw = fieldRetrieverFunc();

                    // A null or empty template gives an empty array rather than an exception.
                    if (string.IsNullOrEmpty(clientFieldRaw))
                    {
                        return Array.Empty<string>();
                    }

                    var indexedFields = CompiledRegex.IndexedFieldsRegex.Matches(clientFieldRaw);
                    var firstFields = CompiledRegex.FirstFieldsRegex.Matches(clientFieldRaw);
                    var lastFields = CompiledRegex.LastFieldsRegex.Matches(clientFieldRaw);
                    var allFields = CompiledRegex.AllFieldsRegex.Matches(clientFieldRaw);

                    // Each prefix is stripped by length: "firstfield" loses 5 characters,
                    // "lastfield" loses 4 and "allfields" loses 3. So "{lastfield.1}" yields
                    // "lastfield", then "field". Union and Distinct keep each name once.
                    return indexedFields.Select(m => CompiledRegex.FieldNameRegex.Match(m.Value).Value)
                        .Union(firstFields.Select(m =>
                            CompiledRegex.FieldNameRegex.Match(m.Value).Value
                                .Remove(0, 5)
                                .ToLowerCamelCase()))
                        .Union(lastFields.Select(m =>
                            CompiledRegex.FieldNameRegex.Match(m.Value).Value
                                .Remove(0, 4)
                                .ToLowerCamelCase()))
                        .Union(allFields.Select(m =>
                            CompiledRegex.FieldNameRegex.Match(m.Value).Value
                                .Remove(0, 3)
                                .ToLowerCamelCase()))
                        .Distinct()
                        .ToArray();
                });
        }

        /// <summary>
        /// Lowercases only the first character, using the invariant culture, so "Field" becomes
        /// "field" and "X" becomes "x".
        /// </summary>
        private static string ToLowerCamelCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (text.Length == 1)
            {
                return text.ToLowerInvariant();
            }

            return $"{text[0].ToString().ToLowerInvariant()}{text[1..]}";
        }
    }
}
