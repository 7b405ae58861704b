/*
 * Parses the first www-authenticate header value, found ignoring case, into name/value pairs; a
 * null dictionary or a missing header gives an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Extensions;
using Newtonsoft.Json;

namespace MelveVia.ADSync.Manage.Extensions
{
    internal static class HttpHeaderDictionaryExtensions
    {
        public static IDictionary<string, string> ToAuthorizationHeaders(this IDictionary<string, string[]>? httpHeaders)
        {
            var headerDictionary = new Dictionary<string, string>();

            if (httpHeaders == null || !httpHeaders.TryGetValue("www-authenticate", out var headerValues, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return headerDictionary;
            }

            var headerValue = headerValues.First();
            
            // The first seven characters are skipped before splitting on commas. Each part must
            // contain '=' or the slicing throws, and a repeated name makes Add throw. Values are
            // only trimmed, so quotes stay: realm="x" gives the value "x" with its quotes.
            var headerSplit = headerValue[7..].Split(',');

            foreach (var headerPart in headerSplit)
            {
                var partIndex = headerPart.IndexOf("=", System.StringComparison.InvariantCultureIgnoreCase);
                headerDictionary.Add(headerPart[..partIndex].Trim(), headerPart[(partIndex+1)..].Trim());
            }
                
            return headerDictionary;
        }
    }
}
