/*
 * Registers the EF data layer's type converters and AutoMapper profiles with dependency injection.
 * AddEfData delegates to ConfigureDependencies and returns the same collection, so the call can be
 * chained with other registrations. AutoMapper scans the assembly that contains EfMapperProfile
 * and picks up its mappings.
 */
namespace MelveVia.ADSync.Data.EF.Extensions;

using System.Diagnostics.CodeAnalysis;

using Converters;

using global::AutoMapper;

using MapperProfiles;

using MelveVia.Framework.Extensions;

using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Methods for adding the AD Data services to dependency injection.
/// </summary>
[ExcludeFromCodeCoverage]
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Entity Framework data types.
    /// </summary>
    /// <param name="services">Services collection.</param>
    public static IServiceCollection AddEfData(
        this IServiceCollection services)
    {
        ConfigureDependencies(services);

        return services;
    }

    private static void ConfigureDependencies(
        IServiceCollection services)
    {
        // Converters
        services.AddHashService();
        // Each converter here is named in a ConvertUsing call in EfMapperProfile. Registering it
        // as a singleton lets the container supply one shared instance whenever a mapping runs.
        services.AddSingleton<ChangeValueToHashStringConverter>();
        services.AddSingleton<PreviousTailUpdateEntityToTailUpdateConverter>();
        services.AddSingleton<TailUpdateToPreviousTailUpdateEntityConverter>();
        services.AddSingleton<TypeToChangeTypeConverter>();
        services.AddSingleton<QueueRecordEntityToQueueRecordConverter>();
        services.AddSingleton<QueueRecordToQueueRecordEntityConverter>();

        // Mapper profiles
        services.AddAutoMapper(cfg => cfg.AddMaps(typeof(EfMapperProfile).Assembly));
    }
}
