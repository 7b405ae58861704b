/*
 * Registers the directory-services factories and the LDAP query builder with the dependency
 * injection container as transient services. Each resolution therefore gets a fresh instance, and
 * no builder state is shared between consumers. The same collection is returned so registrations
 * can be chained.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Builders;
using MelveVia.Framework.DirectoryServices.Factories;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddDirectoryServicesUtil(this IServiceCollection services)
        {
            services.AddTransient<IDirectoryEntryFactory, DirectoryEntryFactory>();
            services.AddTransient<ILdapConnectionFactory, LdapConnectionFactory>();
            services.AddTransient<IDirectoryContextFactory, DirectoryContextFactory>();
            services.AddTransient<ILdapQueryBuilder, LdapQueryBuilder>();
            return services;
        }
    }
}
