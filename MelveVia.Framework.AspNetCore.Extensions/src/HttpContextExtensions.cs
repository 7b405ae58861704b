/*
 * Copies request headers into a new dictionary mapping each header name to an array of its values.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Linq;

namespace MelveVia.Framework.AspNetCore.Extensions
{
    /// <summary>
    /// Keys are compared case-sensitively, unlike the request's header collection, so lookups need
    /// exact name casing.
    /// </summary>
    public static class HttpContextExtensions
    {
        /// <summary>
        /// Returns Request Header Dictionary
        /// </summary>
        /// <param name="context">Microsoft.AspNetCore.Http.HttpContext</param>
        /// <returns>Dictionary<string,string[]></returns>
        public static IDictionary<string, string[]> GetRequestHeaderDictionary(this HttpContext context) =>
            context.Request.Headers.ToDictionary(header => header.Key, header => header.Value.ToArray());
    }
}
