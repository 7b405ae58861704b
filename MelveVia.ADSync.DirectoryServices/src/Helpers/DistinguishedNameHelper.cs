using System;
using System.Linq;

namespace MelveVia.ADSync.DirectoryServices.Helpers
{
    internal static class DistinguishedNameHelper
    {
        /// <summary>
        /// The domain part of a DN, its DC= components: "OU=a,DC=x,DC=y" gives "DC=x,DC=y".
        /// </summary>
        public static string GetRootDn(string dn) =>
            string.Join(",", dn.Split(',').Select(x => x.Trim()).Where(x => x.StartsWith("DC=", StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// The container deleted objects move to, under the domain root of the base.
        /// </summary>
        public static string GetDeletedDn(string @base) => $"CN=Deleted Objects,{GetRootDn(@base)}";
    }
}
