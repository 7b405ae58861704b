/*
 * AutoMapper converter that fills an AccountNameResult with the truncate-based generation of the
 * LDAP service, run against the filter's domain, without a delimiter or index.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;

namespace MelveVia.ADSync.DirectoryServices.Converters.AccountName
{
    internal class
        TruncatedAccountNameConverter : ITypeConverter<AccountNameMappingContext<TruncatedAccountNameGeneration>,
            AccountNameResult>
    {
        private readonly IVelocityLdapService _velocityLdapService;

        public TruncatedAccountNameConverter(IVelocityLdapService velocityLdapService)
        {
            _velocityLdapService = velocityLdapService;
        }

        public AccountNameResult Convert(AccountNameMappingContext<TruncatedAccountNameGeneration> source, AccountNameResult destination,
            ResolutionContext context)
        {
            // Reuses a destination supplied by AutoMapper and otherwise creates a new result.
            var result = destination ?? new AccountNameResult();

            // SetDomain comes before the generation call, so the name is produced for this
            // filter's domain, using its base, the username and the distinguished name.
            _velocityLdapService.SetDomain(source.Filter.Domain);

            result.Value = _velocityLdapService.GenerateAccountNameUsingTruncate(source.Filter.Domain.Base, source.Username, source.DistinguishedName);

            return result;
        }
    }
}
