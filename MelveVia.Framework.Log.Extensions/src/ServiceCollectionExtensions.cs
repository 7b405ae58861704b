/*
 * Registers Serilog's global logger as a singleton service and returns the collection for
 * chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace MelveVia.Framework.Log.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddSerilog(this IServiceCollection services)
        {
            // The current Log.Logger is captured now, so configure it before this call; later
            // reassignment isn't seen.
            services.AddSingleton(Serilog.Log.Logger);

            return services;
        }
    }
}
