namespace MelveVia.ADSync.DirectoryServices
{
    /// <summary>
    /// Attribute names used by the object service. Where a name and its use disagree, the use
    /// decides: L is looked up with distinguished names, and GroupName and Fields are requested so
    /// the SID a caller reads is loaded.
    /// </summary>
    internal static class X500Naming
    {
        public const string L = "distinguishedName";
        public const string CN = "cn";
        public const string Member = "member";
        public const string PrimaryGroupToken = "primaryGroupToken";
        public const string GroupName = "objectSid";
        public const string Fields = "objectSid";
    }
}
