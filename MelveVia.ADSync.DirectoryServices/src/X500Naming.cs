namespace MelveVia.ADSync.DirectoryServices
{
    /// <summary>
    /// Attribute names of the directory entries this project reads and writes.
    /// </summary>
    internal static class X500Naming
    {
        public const string DistinguishedName = "distinguishedName";
        public const string CN = "cn";
        public const string Member = "member";
        public const string PrimaryGroupToken = "primaryGroupToken";
        public const string ObjectSid = "objectSid";
    }
}
