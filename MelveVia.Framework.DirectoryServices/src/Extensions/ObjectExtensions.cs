/*
 * Converts a directory property value to strings: a byte array becomes one decimal string per
 * byte, so {1, 255} gives "1","255", and anything else becomes a single ToString result.
 */
using System.Linq;
using DS = System.DirectoryServices;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    internal static class ObjectExtensions
    {
        internal static string[] GetPropertyValueStringArray(this object value)
        {
            if (value is byte[] bytes)
            {
                return bytes.Select(c => c.ToString()).ToArray();
            }

            return new[] { value.ToString() };
        }
    }
}
