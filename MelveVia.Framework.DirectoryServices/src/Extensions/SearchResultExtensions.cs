/*
 * Maps one SearchResult to a dictionary from each requested attribute name to its values, each
 * turned into a string with ToString. Unlike the list version, values are not expanded through
 * GetPropertyValueStringArray.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Runtime.Versioning;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    [SupportedOSPlatform("windows")]
    public static class SearchResultExtensions
    {
        public static IDictionary<string, string[]> ToDictionary(this SearchResult searchResult, string[] attributes)
        {
            var result = new Dictionary<string, string[]>();
            foreach (string attribute in attributes)
            {
                var values = searchResult.Properties[attribute].Cast<object>().Select(o => o.ToString())
                    .ToArray();
                // A name repeated in attributes makes Add throw ArgumentException.
                result.Add(attribute, values);
            }

            return result;
        }
    }
}
