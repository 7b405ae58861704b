/*
 * Produces an account name by choosing a concretely typed mapping context from the domain's
 * account name generation type. This lets AutoMapper pick the matching converter. The filter, the
 * entry's distinguished name and the username are copied into that context before mapping.
 */
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class MapperExtensions
    {
        /* Used when a username generation requires a concrete type. AutoMapper
         * is unable to determine a converter to use with the object typing
         * abstraction.
         */
        internal static string GetAccountName<T>(this IMapper source, InboundVelocityMappingContext<T> context, IDirectoryEntryProxy entry, string username) where T : System.Enum
        {
            AccountNameMappingContext accountNameContext;

            // Truncate and TruncateDelimited each have their own context type. Every other
            // generation type falls back to the short account name context.
            switch (context.Filter.Domain.AccountNameGeneration.Type)
            {
                case AccountNameGenerationType.Truncate:
                    accountNameContext = new AccountNameMappingContext<TruncatedAccountNameGeneration>();
                    break;

                case AccountNameGenerationType.TruncateDelimited:
                    accountNameContext = new AccountNameMappingContext<TruncatedDelimitedAccountNameGeneration>();
                    break;
                default:
                    accountNameContext = new AccountNameMappingContext<ShortAccountNameGeneration>();
                    break;
            }

            accountNameContext.Filter = context.Filter;
            // The entry must already have distinguishedName loaded, or First throws.
            accountNameContext.DistinguishedName = entry.GetPropertyValues("distinguishedName").First();
            accountNameContext.Username = username;

            // Only the generated string is returned, taken from the mapper's AccountNameResult.
            return source.Map<AccountNameResult>(accountNameContext).Value;
        }
    }
}
