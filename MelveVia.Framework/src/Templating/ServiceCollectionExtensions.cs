/*
 * Registers the Velocity template handler as a singleton, so every consumer, such as user naming,
 * shares one instance.
 */
using MelveVia.Framework.Templating.Api.Queries;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.Framework.Templating;

public static class ServiceCollectionExtensions
{
    /// <summary>Registers <see cref="ITemplateQueryHandler"/>; it holds no state.</summary>
    public static IServiceCollection AddTemplating(this IServiceCollection services) =>
        services.AddSingleton<ITemplateQueryHandler, TemplateQueryHandler>();
}
