/*
 * AutoMapper converter that fills an AccountNameResult with the truncate-based generation of the
 * LDAP service. It passes the delimiter and maximum index held in the domain's account-name
 * generation settings.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;

namespace MelveVia.ADSync.DirectoryServices.Converters.AccountName
{
    internal class
        TruncatedDelimitedAccountNameConverter : ITypeConverter<AccountNameMappingContext<TruncatedDelimitedAccountNameGeneration>,
            AccountNameResult>
    {
        private readonly IVelocityLdapService _velocityLdapService;

        public TruncatedDelimitedAccountNameConverter(IVelocityLdapService velocityLdapService)
        {
            _velocityLdapService = velocityLdapService;
        }

        public AccountNameResult Convert(AccountNameMappingContext<TruncatedDelimitedAccountNameGeneration> source, AccountNameResult destination,
            ResolutionContext context)
        {
            // Reuses a destination supplied by AutoMapper and otherwise creates a new result.
            var result = destination ?? new AccountNameResult();

            // The settings come from the domain's configured generation, not from the source's
            // type argument. The later Delimiter and MaxIndex reads need it to be a
            // TruncatedDelimitedAccountNameGeneration, because the as cast yields null for any
            // other kind.
            var generation = source.Filter.Domain.AccountNameGeneration as TruncatedDelimitedAccountNameGeneration;

            // The service is pointed at the filter's domain before the generation call.
            _velocityLdapService.SetDomain(source.Filter.Domain);

            result.Value = _velocityLdapService.GenerateAccountNameUsingTruncate(
                source.Filter.Domain.Base,
                source.Username,
                source.DistinguishedName,
                generation.Delimiter,
                generation.MaxIndex
            );

            return result;
        }
    }
}
