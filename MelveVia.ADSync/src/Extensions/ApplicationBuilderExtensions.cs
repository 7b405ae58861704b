/*
 * Startup extension that runs each registered data-migration handler once, inside a service scope
 * that is disposed when the method returns. Handlers run one after another, each blocking until it
 * finishes, and the builder is returned for chaining.
 */
using MelveVia.ADSync.Api.Commands;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Extensions;

public static class ApplicationBuilderExtensions
{
    /// <summary>
    /// Runs database migration using data-migration commands.
    /// </summary>
    /// <param name="app"></param>
    /// <returns></returns>
    public static IApplicationBuilder RunDataMigrate(this IApplicationBuilder app)
    {
        // If no scope factory is registered, the scope is null and no handler runs.
        using var scope = app.ApplicationServices.GetService<IServiceScopeFactory>()?.CreateScope();
        IEnumerable<IDataMigrateCommandHandler>? dataMigrateCommandHandlers =
            scope?.ServiceProvider.GetServices<IDataMigrateCommandHandler>();
        foreach (IDataMigrateCommandHandler dataMigrateCommandHandler in
                 dataMigrateCommandHandlers ?? Array.Empty<IDataMigrateCommandHandler>())
        {
            dataMigrateCommandHandler.ExecuteAsync(new DataMigrateCommand()).Wait();
        }

        return app;
    }
}
