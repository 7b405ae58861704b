/*
 * Turns the account-name settings in the manage options into a new account-name generation
 * strategy object on each call.
 */
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Extensions
{
    internal static class ManageOptionsExtensions
    {
        /// <summary>
        /// Picks the account name strategy from options; any unlisted generation type falls back to
        /// the short form.
        /// </summary>
        internal static AccountNameGenerationBase GetAccountNameGeneration(this ManageOptions manageOptions)
        {        
            // Only the delimited truncation strategy receives Delimiter and MaxIndex from options;
            // the other strategies are built with no settings, so those two options have no effect
            // for them.
            return manageOptions.AccountName.GenerationType switch
            {
                AccountNameGenerationType.Truncate =>
                    new TruncatedAccountNameGeneration(),
                AccountNameGenerationType.TruncateDelimited => 
                    new TruncatedDelimitedAccountNameGeneration {Delimiter = manageOptions.AccountName.Delimiter, MaxIndex = manageOptions.AccountName.MaxIndex},
                _ => 
                    new ShortAccountNameGeneration(),
            };
        }
    }
}
