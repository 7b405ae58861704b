/*
 * Flattens search results into one dictionary per result, keyed by each requested attribute name.
 * Every value of that attribute is expanded through GetPropertyValueStringArray, and the resulting
 * arrays are joined into a single string array.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Runtime.Versioning;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    [SupportedOSPlatform("windows")]
    public static class SearchResultCollectionExtensions
    {
        public static IList<IDictionary<string, string[]>> ToDictionaryList(this SearchResultCollection source,
            string[] attributes)
        {
            var result = new List<IDictionary<string, string[]>>();
            foreach (SearchResult searchResult in source)
            {
                var resultDictionary = new Dictionary<string, string[]>();
                foreach (string attribute in attributes)
                {
                    var values = searchResult.Properties[attribute].Cast<object>().Select(o => o.GetPropertyValueStringArray())
                        .ToArray();
                    // SelectMany joins the per-value arrays in order: two values giving ["a"] and
                    // ["b","c"] store ["a","b","c"]. A name repeated in attributes makes Add throw
                    // ArgumentException.
                    resultDictionary.Add(attribute, values.SelectMany(strings => strings).ToArray());
                }

                result.Add(resultDictionary);
            }

            return result;
        }
    }
}
