/*
 * Records a bookmark for a filter only when it moves the filter's bookmark forward in numeric
 * terms.
 */
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    public static class ChangedFilterStringDictionaryExtensions
    {
        public static void AddOrUpdateBookmarks<T>(this Dictionary<int, string> dictionary, T filter, string value) where T : class, IChangedFilter
        {
            // The stored bookmark, or the filter's seed when none is stored, is compared as a
            // decimal. A stored "100" and a new "99" leave the entry unchanged. A value that does
            // not parse, on either side, is ignored.
            if (decimal.TryParse(value, out var newValue) && decimal.TryParse(dictionary.GetValueOrDefault(filter.FilterId, filter.SeedBookmark), out var oldValue) && newValue > oldValue)
            {
                dictionary.AddOrUpdate(filter.FilterId, value);
            }
        }
    }
}
