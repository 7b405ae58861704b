/*
 * Registers the processing worker as a hosted service and adds IProcessingService implementations
 * with scoped lifetime, returning the same collection so calls chain.
 */
using MelveVia.Framework.Worker;
using MelveVia.Framework.Worker.Api;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.Framework.Worker.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddProcessingServiceWorker(this IServiceCollection services)
    {
        services.AddHostedService<ProcessingServiceWorker>();

        return services;
    }

    public static IServiceCollection AddProcessingService<T>(this IServiceCollection services)
        where T : class, IProcessingService
    {
        // Repeated calls add further registrations; resolving one IProcessingService gives the
        // last one added, while IEnumerable gives all.
        services.AddScoped<IProcessingService, T>();
        return services;
    }
}
