/*
 * Changes userAccountControl on a directory entry proxy: setting replaces the stored value with
 * the flags as one int, and removing reads the current value, masks out the given flags and writes
 * the rest back through the set path.
 */
using System.Linq;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Api.Values;

namespace MelveVia.Framework.DirectoryServices.Util.Extensions
{
    /// <summary>
    /// Stage a new userAccountControl value on the entry; the caller commits it.
    /// </summary>
    public static class DirectoryEntryProxyExtensions
    {
        private const string UserAccountControl = "userAccountControl";

        public static void SetUserAccountControl(this IDirectoryEntryProxy entry, UserAccountControls flags)
        {
            // Clearing first makes the added value replace whatever the entry held.
            entry.TryClearProperty(UserAccountControl);
            entry.AddPropertyValue(UserAccountControl, (int)flags);
        }

        public static void RemoveUserAccountControl(this IDirectoryEntryProxy entry, UserAccountControls flags)
        {
            // A missing or non-numeric value counts as 0. For example, 514 with flag 2 removed
            // gives 514 & ~2 = 512.
            var current = int.TryParse(entry.GetPropertyValues(UserAccountControl).FirstOrDefault(), out var value) ? value : 0;
            entry.SetUserAccountControl((UserAccountControls)current & ~flags);
        }
    }
}
