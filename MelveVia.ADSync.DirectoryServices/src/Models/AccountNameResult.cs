/*
 * Holds the account name produced by one of the account-name converters.
 */
namespace MelveVia.ADSync.DirectoryServices.Models
{
    public class AccountNameResult
    {
        public string Value { get; set; }
    }
}
