using System;

namespace MelveVia.ADSync.Api.Constants
{
    public static class LdapSyntax
    {
        public const string OPEN = "(";
        public const string CLOSE = ")";
    }

    public static class LdapOperators
    {
        public const string PRESENT = "*";
    }

    public static class Attributes
    {
        public const string DistinguishedName = "distinguishedName";
        public const string ObjectClass = "objectClass";
        public const string ObjectSid = "objectSid";
    }

    /// <summary>
    /// The code names its texts by number here and hides them; they are not recovered, so each
    /// lookup fails.
    /// </summary>
    public static class ResourceStrings
    {
        public static string GetString(int id) =>
            throw new NotSupportedException($"Resource string {id} is hidden in this code and has not been recovered.");
    }
}
