/*
 * Returns all values of enum T as a typed array via Enum.GetValues<T>.
 */
namespace MelveVia.Framework.Helpers;

public static class EnumHelper
{
    public static T[] GetEnumValues<T>() where T : struct, Enum => Enum.GetValues<T>();
}
