namespace MelveVia.ADSync.DirectoryServices
{
    /// <summary>
    /// Attributes the inbound templates treat specially: the account name goes through account-name
    /// generation, and any of the country attributes fills the other two from the country lookup.
    /// </summary>
    internal static class Constants
    {
        public const string AccountName = "sAMAccountName";
        public const string CountryField = "c";
        public const string CountryNumericField = "countryCode";
        public const string CountryFullNameField = "co";

        public static readonly string[] CountryFields = { CountryField, CountryNumericField, CountryFullNameField };
    }
}
