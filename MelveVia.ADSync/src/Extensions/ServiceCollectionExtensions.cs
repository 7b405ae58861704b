using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Queries;
using MelveVia.ADSync.Commands;
using MelveVia.ADSync.Converters;
using MelveVia.ADSync.Facades;
using MelveVia.ADSync.MapperProfiles;
using MelveVia.ADSync.Queries;

namespace MelveVia.ADSync.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the program's own parts: the inbound change handler, the changed-query handler
    /// and the facades over the scope's services.
    /// </summary>
    public static IServiceCollection AddAdSync(this IServiceCollection services)
    {
        services.AddScoped<IInboundChangeCommandHandler, InboundChangeCommandHandler>();
        services.AddScoped(typeof(IChangedQueryHandler<>), typeof(ChangedQueryHandler<>));
        services.AddScoped<IScopedFacade, ScopedFacade>();
        services.AddTransient(typeof(ChangeToChangeEnvelopeConverter<>));
        services.AddAutoMapper(cfg => cfg.AddProfile<AdSyncMapperProfile>());
        return services;
    }
}
