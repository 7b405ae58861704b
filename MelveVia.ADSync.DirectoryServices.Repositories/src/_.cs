using System;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    /// <summary>
    /// The repositories name these texts by number and hide them; they are not recovered, so each
    /// member fails.
    /// </summary>
    internal static class _
    {
        internal static string x4 => Hidden(4);
        internal static string x5 => Hidden(5);
        internal static string x9 => Hidden(9);
        internal static string x10 => Hidden(10);
        internal static string x12 => Hidden(12);
        internal static string x13 => Hidden(13);

        private static string Hidden(int id) =>
            throw new NotSupportedException($"String x{id} is hidden in this code and has not been recovered.");
    }
}
