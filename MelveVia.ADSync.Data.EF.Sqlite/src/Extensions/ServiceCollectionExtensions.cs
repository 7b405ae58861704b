/*
 * Registers the SQLite data layer for dependency injection. It adds the migrate command handler, a
 * DatabaseContext with its connection, the data services, the repositories unless the caller opts
 * out, and finally the shared registrations from AddEfData. Every registration made here is
 * scoped, so the services and repositories resolved in one scope share a single context.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Data.EF.Extensions;
using MelveVia.ADSync.Data.EF.Sqlite.Commands;
using MelveVia.ADSync.Data.EF.Sqlite.Factories;
using MelveVia.ADSync.Data.EF.Sqlite.Repositories;
using MelveVia.ADSync.Data.EF.Sqlite.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;

namespace MelveVia.ADSync.Data.EF.Sqlite.Extensions;
public static class ServiceCollectionExtensions {
    [ExcludeFromCodeCoverage]
    [SupportedOSPlatform("windows")]
    public static IServiceCollection AddSqliteData(this IServiceCollection services, IConfiguration configuration, string dbPath = "", string? password = null, bool addRepos = true) {
        _ = services.AddScoped<IDataMigrateCommandHandler, DataMigrateCommandHandler>();

        // The options lambda runs for each scope, so each context gets its own connection from
        // ConnectionFactory, built from configuration, dbPath and password. Because
        // contextOwnsConnection is true, the context disposes that connection. SplitQuery loads
        // included collections with separate SQL queries instead of one joined query.
        _ = services.AddDbContext<DatabaseContext>(options =>
            _ = options.UseSqlite(ConnectionFactory.BuildSqliteConnection(configuration, dbPath, password), contextOwnsConnection: true, x =>
                    x.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery)),
                ServiceLifetime.Scoped);

        AddServices(services);

        // Passing false for addRepos leaves the four repository interfaces unregistered, so the
        // caller must register its own implementations.
        if(addRepos) {
            AddDbServices(services);
        }

        _ = services.AddEfData();

        return services;
    }


    [ExcludeFromCodeCoverage]
    private static void AddServices(IServiceCollection services) {
        _ = services.AddScoped<IDataCacheService, DataCacheService>();
        _ = services.AddScoped<IObjectDataService, ObjectDataService>();
        _ = services.AddScoped<IFilterDataService, FilterDataService>();
        _ = services.AddScoped<IQueueRecordDataService, QueueRecordDataService>();
    }

    [ExcludeFromCodeCoverage]
    private static void AddDbServices(IServiceCollection services) {
        _ = services.AddScoped<IChangedIdentifierRepository, ChangedIdentifierRepository>();
        _ = services.AddScoped<IPreviousTailUpdateRepository, PreviousTailUpdateRepository>();
        _ = services.AddScoped<IFieldChangedRepository, FieldChangedRepository>();
        _ = services.AddScoped<IQueueRecordRepository, QueueRecordRepository>();
    }
}
