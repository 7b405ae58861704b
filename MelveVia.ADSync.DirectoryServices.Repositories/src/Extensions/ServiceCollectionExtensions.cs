/*
 * Registers the directory repositories with dependency injection after first adding the shared
 * directory-services utilities they depend on.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Extensions
{
    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddDirectoryServicesRepositories(this IServiceCollection services)
        {
            // The repositories take factories and a query builder through their constructors, so
            // these registrations must be in place before they can be resolved.
            services.AddDirectoryServicesUtil();

            // Scoped lifetime gives one instance per dependency-injection scope, shared by
            // everything resolved within that scope.
            services.AddScoped<IUsersRepository, UsersRepository>();
            services.AddScoped<ILookupRepository, LookupRepository>();
            services.AddScoped<IDomainRepository, DomainRepository>();
            services.AddScoped<IHostRepository, HostRepository>();
            services.AddScoped<IObjectsRepository, ObjectsRepository>();

            return services;
        }
    }
}
