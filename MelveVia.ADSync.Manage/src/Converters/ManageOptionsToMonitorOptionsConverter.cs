/*
 * Builds MonitorOptions from ManageOptions. The default domain comes from the mapper, the password
 * type from the LDAP section, and four Manage settings are copied across directly.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Converters
{
    class ManageOptionsToMonitorOptionsConverter : ITypeConverter<ManageOptions, MonitorOptions>
    {
        private readonly IMapper _mapper;

        public ManageOptionsToMonitorOptionsConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public MonitorOptions Convert(ManageOptions source, MonitorOptions destination,
            ResolutionContext context)
        {
            var result = destination ?? new MonitorOptions();

            // DefaultDomain is always replaced, even when a destination already had one.
            result.DefaultDomain = _mapper.Map<DomainDetails>(source);

            // A null Ldap, which the domain mapping tolerates, leaves no password type.
            result.PasswordType = source.Ldap?.PasswordType;

            // Settings already on a destination are kept, so only the four properties below are
            // overwritten and the rest keep their values.
            result.Manage ??= new ManageSettings();

            result.Manage.CertUrl = source.CertUrl;
            result.Manage.PrimaryDomain = source.PrimaryDomain;
            result.Manage.SharedSecret = source.SharedSecret;
            result.Manage.MaximumParallelism = source.MaximumParallelism;

            return result;
        }
    }
}
