/*
 * A static, non-extension form of HasItems, so null or empty input gives false.
 */
using MelveVia.Framework.Extensions;

namespace MelveVia.Framework.Helpers;

public static class ArrayChecks
{
    public static bool HasItems<T>(IEnumerable<T> source) => source.HasItems();
}
