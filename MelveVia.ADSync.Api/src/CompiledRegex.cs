/*
 * Holds shared compiled regular expressions that find field placeholders in a template string,
 * such as "{field.1}", "{firstfield.2}", "{lastfield.3}" and "{allfields}".
 */
using System.Text.RegularExpressions;

namespace MelveVia.ADSync.Api
{
    internal static class CompiledRegex
    {
        /// <summary>
        /// Matches only a single digit, so "{field.12}" is not matched.
        /// </summary>
        internal static readonly Regex IndexedFieldsRegex =
            new Regex(@"{field\.\d\}", RegexOptions.Compiled);

        internal static readonly Regex FirstFieldsRegex =
            new Regex(@"{firstfield\.\d}", RegexOptions.Compiled);

        /// <summary>
        /// Used on a placeholder match to take its first run of word characters, for example
        /// "firstfield" from "{firstfield.2}".
        /// </summary>
        internal static readonly Regex FieldNameRegex =
            new Regex(@"\w+", RegexOptions.Compiled);

        internal static readonly Regex LastFieldsRegex =
            new Regex(@"{lastfield\.\d}", RegexOptions.Compiled);

        internal static readonly Regex AllFieldsRegex =
            new Regex(@"{allfields}", RegexOptions.Compiled);
    }
}
