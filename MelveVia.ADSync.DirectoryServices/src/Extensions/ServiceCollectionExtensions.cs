/*
 * Registers the directory services implementation with dependency injection. It adds scoped
 * services and command handlers, transient AutoMapper converters, the mapper profiles from this
 * assembly, and a memory cache. Callers need only AddDirectoryServices; the three private helpers
 * are called in a fixed order but do not depend on each other.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.DirectoryServices.Commands;
using MelveVia.ADSync.DirectoryServices.Converters;
using MelveVia.ADSync.DirectoryServices.Converters.AccountName;
using MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField;
using MelveVia.ADSync.DirectoryServices.Converters.Outbound.MappingField;
using MelveVia.ADSync.DirectoryServices.MapperProfiles;
using MelveVia.ADSync.DirectoryServices.Services;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddDirectoryServices(this IServiceCollection services)
        {
            AddServices(services);
            AddConversion(services);
            AddCommands(services);

            // The memory cache is added here so services resolved from this registration can take
            // IMemoryCache.
            services.AddMemoryCache();

            return services;
        }

        private static void AddCommands(IServiceCollection services)
        {
            // Open generic registrations let each closed handler type, such as one per field enum,
            // resolve to the matching directory services handler.
            services.AddScoped(typeof(IProcessInboundChangesCommandHandler<>), typeof(DirectoryServicesProcessInboundChangesCommandHandler<>));
            services.AddScoped(typeof(IUpdateOutboundResultCommandHandler<>), typeof(DirectoryServicesUpdateOutboundResultCommandHandler<>));
        }

        private static void AddServices(IServiceCollection services)
        {
            // Scoped services give one instance per dependency injection scope, shared by
            // everything resolved in that scope.
            services.AddScoped<IHostService, DirectoryServicesHostService>();
            services.AddScoped<IUsersService, DirectoryServicesUsersService>();
            services.AddScoped<ILookupService, LookupService>();
            services.AddScoped<IObjectService, DirectoryServicesObjectService>();
            services.AddScoped<IVelocityLdapService, VelocityLdapService>();
        }

        private static void AddConversion(IServiceCollection services)
        {
            // The converters are registered with the container so AutoMapper can build them with
            // their constructor dependencies, such as the mapper, the logger and the template
            // handler.
            services.AddTransient<HostDetailsToDirectoryServicesHostConverter>();
            services.AddTransient<DirectoryServicesHostToHostDetailsConverter>();
            services.AddTransient<ObjectClassArrayToDirectoryItemTypeConverter>();
            // Generic converters are registered as open generics with typeof, so any closed form
            // asked for by a mapping can be built.
            services.AddTransient(typeof(InboundMappingFieldConverter<>));
            services.AddTransient<InboundPasswordMappingFieldConverter>();
            services.AddTransient(typeof(FilterToObjectClassConverter<>));
            services.AddTransient(typeof(InboundVelocityMappingFieldConverter<>));
            services.AddTransient<InboundMemberMappingFieldConverter>();
            services.AddTransient<ObjectSidStringConverter>();
            services.AddTransient<ShortAccountNameConverter>();
            services.AddTransient<TruncatedAccountNameConverter>();
            services.AddTransient<TruncatedDelimitedAccountNameConverter>();
            services.AddTransient(typeof(OutboundMappingFieldConverter<>));
            services.AddTransient(typeof(OutboundLookupMappingFieldConverter<>));
            services.AddTransient<OutboundMemberLookupMappingFieldConverter>();
            services.AddAutoMapper(c =>
            {
                // AddMaps scans the assembly that holds DirectoryServicesMapperProfile for mapping
                // profiles, so profiles added there are picked up without registering them here.
                c.AddMaps(typeof(DirectoryServicesMapperProfile).Assembly);
            });
        }
    }
}
