using MelveVia.Framework.Cryptography.Api.Services;
using MelveVia.Framework.Cryptography.Windows.Services;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;

namespace MelveVia.Framework.Cryptography.Windows.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="IServiceCollection"/>
    /// </summary>
    [ExcludeFromCodeCoverage]
    [SupportedOSPlatform("windows")]
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the available encryption libraries via the current <see cref="IServiceCollection"/> and returns it.
        /// </summary>
        /// <param name="services">The current <see cref="IServiceCollection"/></param>
        /// <returns>The current <see cref="IServiceCollection"/></returns>
        public static IServiceCollection AddWindowsCryptography(this IServiceCollection services)
        {
            // Transient is enough because the service holds no state. The class is internal, so
            // consumers resolve only IProtectDataService. Calling this twice adds a second
            // registration.
            services.AddTransient<IProtectDataService, ProtectDataService>();

            return services;
        }
    }
}
