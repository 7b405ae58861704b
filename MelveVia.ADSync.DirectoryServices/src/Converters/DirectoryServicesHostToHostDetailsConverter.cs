/*
 * AutoMapper converter that copies a DirectoryServicesHost into HostDetails, placing domain-level
 * values on HostDetails.Domain and host-level values on HostDetails itself.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Values;
using MelveVia.Framework.Extensions;
using System;

namespace MelveVia.ADSync.DirectoryServices.Converters
{
    internal class DirectoryServicesHostToHostDetailsConverter : ITypeConverter<DirectoryServicesHost, HostDetails>
    {
        public DirectoryServicesHostToHostDetailsConverter()
        {
        }

        public HostDetails Convert(DirectoryServicesHost source, HostDetails destination,
            ResolutionContext context)
        {
            // Values are written through result.Domain, so the HostDetails, whether new or
            // supplied, must already hold a Domain object.
            var result = destination ?? new HostDetails();

            result.Domain.Domain = source.Domain;
            result.HostName = source.HostName;
            result.Domain.Name = source.Name;
            result.Domain.Password = source.Password;
            result.Port = source.Port;
            result.Domain.User = source.User;
            // ToEnum converts between the two authentication-mode enum types.
            result.Domain.AuthenticationMode = source.AuthenticationMode.ToEnum<DirectoryServicesAuthenticationMode, DomainAuthenticationMode>();
            result.UseSsl = source.UseSsl;

            return result;
        }
    }
}
