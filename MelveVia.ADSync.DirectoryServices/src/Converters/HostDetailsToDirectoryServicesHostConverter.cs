/*
 * AutoMapper converter that copies HostDetails into a DirectoryServicesHost, reading domain-level
 * values from HostDetails.Domain and host-level values from HostDetails itself.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Values;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Converters
{
    internal class HostDetailsToDirectoryServicesHostConverter : ITypeConverter<HostDetails, DirectoryServicesHost>
    {
        public HostDetailsToDirectoryServicesHostConverter()
        {
        }

        public DirectoryServicesHost Convert(HostDetails source, DirectoryServicesHost destination,
            ResolutionContext context)
        {
            // Reuses a destination supplied by AutoMapper and otherwise creates a new host.
            var result = destination ?? new DirectoryServicesHost();

            // When Domain is null, Domain, Name, Password and User become null while HostName,
            // Port and UseSsl are still copied.
            result.Domain = source.Domain?.Domain;
            result.HostName = source.HostName;
            result.Name = source.Domain?.Name;
            result.Password = source.Domain?.Password;
            result.Port = source.Port;
            result.User = source.Domain?.User;
            // The authentication mode is Manual when Domain is null; otherwise the domain's mode is
            // converted through ToEnum.
            result.AuthenticationMode = source.Domain == null ? DirectoryServicesAuthenticationMode.Manual : source.Domain.AuthenticationMode.ToEnum<DomainAuthenticationMode, DirectoryServicesAuthenticationMode>();
            result.UseSsl = source.UseSsl;

            return result;
        }
    }
}
