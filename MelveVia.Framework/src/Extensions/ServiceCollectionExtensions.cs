/*
 * Registers the XML serializer for one type T and the hash service, each as a singleton, so every
 * resolve within a container shares one instance; each T needs its own call.
 */
using MelveVia.Framework.Api.Serializers;
using MelveVia.Framework.Cryptography.Api.Services;
using MelveVia.Framework.Services;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.Framework.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddXmlSerializer<T>(this IServiceCollection services) =>
        services.AddSingleton<IXmlSerializer<T>, XmlSerializer<T>>();

    public static IServiceCollection AddHashService(this IServiceCollection services) =>
        services.AddSingleton<IHashService, HashService>();
}
