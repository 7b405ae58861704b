/*
 * Turns a PropertyValueCollection into a lazy sequence, either of strings or of the raw value
 * objects, so callers can use LINQ on it. Nothing is read until the result is enumerated.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    [ExcludeFromCodeCoverage]
    public static class PropertyValueCollectionExtensions
    {
        public static IEnumerable<string> ToStringEnumerable(this PropertyValueCollection source)
        {
            foreach (var item in source)
            {
                // Interpolation turns a null value into an empty string instead of throwing.
                yield return $"{item}";
            }
        }
        
        public static IEnumerable<object> ToObjectEnumerable(this PropertyValueCollection source)
        {
            foreach (var item in source)
            {
                yield return item;
            }
        }
    }
}
