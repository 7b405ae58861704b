/*
 * Dictionary and sequence helpers: insert-or-replace, get-or-add, key lookups under a chosen
 * StringComparison, and null-tolerant or out-parameter tests on sequences.
 */
namespace MelveVia.Framework.Extensions;

public static class CollectionExtensions
{
    public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) =>
        dictionary[key] = value;

    public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other)
    {
        // Entries of other overwrite equal keys in dictionary, and keys not yet present are added.
        foreach (var (key, value) in other)
            dictionary[key] = value;
    }

    /// <summary>Returns the stored value, first adding the given one when the key is new.</summary>
    public static TValue AddOrGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (!dictionary.TryGetValue(key, out var stored))
            dictionary.Add(key, stored = value);
        return stored;
    }

    /// <summary>
    /// Scans every key linearly and ignores the dictionary's own comparer, so OrdinalIgnoreCase
    /// finds "Key" when asked for "KEY".
    /// </summary>
    public static bool ContainsKey<TValue>(this IDictionary<string, TValue> dictionary, string key, StringComparison comparison) =>
        dictionary.Keys.Any(k => string.Equals(k, key, comparison));

    public static bool TryGetValue<TValue>(this IDictionary<string, TValue> dictionary, string key, out TValue value, StringComparison comparison)
    {
        // Returns the first match in enumeration order. With keys "a" and "A" both present and a
        // case-insensitive comparison, either may be the one returned.
        foreach (var pair in dictionary.Where(pair => string.Equals(pair.Key, key, comparison)))
        {
            value = pair.Value;
            return true;
        }
        value = default;
        return false;
    }

    /// <summary>
    /// Returns false for null as well as for empty.
    /// </summary>
    public static bool HasItems<T>(this IEnumerable<T> source) => source != null && source.Any();

    public static bool TryGetFirst<T>(this IEnumerable<T> source, Func<T, bool> predicate, out T item)
    {
        foreach (var candidate in source.Where(predicate))
        {
            item = candidate;
            return true;
        }
        item = default;
        return false;
    }
}
