/*
 * AutoMapper converter that fills an AccountNameResult with the short-name generation of the LDAP
 * service, run against the filter's domain.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;

namespace MelveVia.ADSync.DirectoryServices.Converters.AccountName
{
    internal class ShortAccountNameConverter : ITypeConverter<AccountNameMappingContext<ShortAccountNameGeneration>, AccountNameResult>
    {
        private readonly IVelocityLdapService _velocityLdapService;

        public ShortAccountNameConverter(IVelocityLdapService velocityLdapService)
        {
            _velocityLdapService = velocityLdapService;
        }

        public AccountNameResult Convert(AccountNameMappingContext<ShortAccountNameGeneration> source, AccountNameResult destination, ResolutionContext context)
        {
            // Reuses a destination supplied by AutoMapper and otherwise creates a new result.
            var result = destination ?? new AccountNameResult();

            // The service is pointed at the filter's domain before generating. The generation call
            // then receives that domain's base, the username and the distinguished name.
            _velocityLdapService.SetDomain(source.Filter.Domain);

            result.Value = _velocityLdapService.GenerateAccountNameUsingShortName(source.Filter.Domain.Base, source.Username, source.DistinguishedName);

            return result;
        }
    }
}
