using System.Xml.Serialization;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Specifies the form of account name used when generating new accounts
    /// </summary>
    public enum AccountNameGenerationType
    {
        /// <summary>
        /// None specified - errors if an account name generation is not required
        /// </summary>
        NotSpecified,
        /// <summary>
        /// Use the first 20 characters of DisplayName to generate the account name
        /// </summary>
        [XmlEnum("Truncate")]
        Truncate,
        /// <summary>
        /// Use the most relevant 20 characters of DisplayName to generate the account name
        /// </summary>
        [XmlEnum("TruncateDelimited")]
        TruncateDelimited,
        /// <summary>
        /// Use the first character of FirstName and the first 7 characters of Surname.  If this results in a name under four characters, LastName and DisplayName will both be used to create more characters.
        /// </summary>
        [XmlEnum("Short")]
        Short
    }
}
