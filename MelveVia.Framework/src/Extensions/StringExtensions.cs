/*
 * String helpers for emptiness tests, character removal, casing, enum conversion and Unix time.
 * The removal helpers and UpperCaseFirstLetter return null for null input instead of throwing,
 * while the enum parsers do not.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace MelveVia.Framework.Extensions;

public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

    public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

    public static string ReplaceIfNullOrEmpty(this string value, string replacement) =>
        string.IsNullOrEmpty(value) ? replacement : value;

    /// <summary>
    /// Only the first character changes, in invariant culture: "jane doe" gives "Jane doe".
    /// </summary>
    public static string UpperCaseFirstLetter(this string value) =>
        string.IsNullOrEmpty(value) ? value : char.ToUpperInvariant(value[0]) + value[1..];

    /// <summary>
    /// Every trailing occurrence goes, not just one: "a//" with '/' gives "a".
    /// </summary>
    public static string RemoveTrailing(this string value, char character) => value?.TrimEnd(character);

    /// <summary>
    /// char.IsControl also matches tabs and line breaks, so multi-line text becomes one line.
    /// </summary>
    public static string RemoveNonPrintable(this string value) =>
        value == null ? null : new string(value.Where(c => !char.IsControl(c)).ToArray());

    /// <summary>
    /// characters must not be null when value is not.
    /// </summary>
    public static string RemoveCharacters(this string value, char[] characters) =>
        value == null ? null : new string(value.Where(c => !characters.Contains(c)).ToArray());

    public static string RemoveWhitespace(this string value) =>
        value == null ? null : new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());

    /// <summary>
    /// Only a declaration at the very start, after optional whitespace, is removed, together with
    /// the whitespace after it.
    /// </summary>
    public static string RemoveXmlDeclaration(this string xml) =>
        xml == null ? null : Regex.Replace(xml, @"^\s*<\?xml[^>]*\?>\s*", string.Empty);

    /// <summary>Parses an enum member by name, ignoring case.</summary>
    public static TEnum ToEnum<TEnum>(this string value) where TEnum : struct, Enum =>
        Enum.Parse<TEnum>(value, true);

    /// <summary>Converts between two enums by member name.</summary>
    public static TTo ToEnum<TFrom, TTo>(this TFrom value) where TFrom : struct, Enum where TTo : struct, Enum =>
        Enum.Parse<TTo>(value.ToString(), true);

    /// <summary>The member's [Description], else its name.</summary>
    public static string ToDescription(this Enum value) =>
        value.GetType().GetField(value.ToString())?
            .GetCustomAttributes(typeof(DescriptionAttribute), false)
            .OfType<DescriptionAttribute>().FirstOrDefault()?.Description ?? value.ToString();

    /// <summary>
    /// The result has DateTimeKind.Utc; seconds outside DateTimeOffset's range throw.
    /// </summary>
    public static DateTime ToDateTimeFromUnixTimeStamp(this long seconds) =>
        DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
}
