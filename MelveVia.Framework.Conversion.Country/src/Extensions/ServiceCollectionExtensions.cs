/*
 * Registers country conversion: the options take their country list from a CSV embedded in the
 * assembly, read when the options are built, and the query handler is added as one shared
 * instance.
 */
using MelveVia.Framework.Conversion.Country.Api.Models;
using MelveVia.Framework.Conversion.Country.Api.Queries;
using MelveVia.Framework.Conversion.Country.Queries;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.Framework.Conversion.Country.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCountryConversion(this IServiceCollection services)
    {
        services.Configure<CountryConversionOptions>(options => options.Countries = ReadCountries());
        return services.AddSingleton<ICountryQueryHandler, CountryQueryHandler>();
    }

    // Embedded src/Data/countries.csv (ISO 3166-1): a header line, then
    // EnglishShortName;Alpha2Code;Alpha3Code;Numeric per line.
    private static CountryModel[] ReadCountries()
    {
        // The resource name must match the manifest name exactly; when no such resource exists the
        // stream is null and the StreamReader constructor throws.
        using var stream = typeof(ServiceCollectionExtensions).Assembly.GetManifestResourceStream("countries.csv");
        using var reader = new StreamReader(stream);
        // TrimEntries also strips the '\r' of CRLF lines, RemoveEmptyEntries drops blank lines and
        // Skip(1) drops the header. A line "Examplia;EX;EXA;999" gives Alpha2Code EX and Numeric
        // 999; fewer than four fields or a non-numeric fourth field throws.
        return reader.ReadToEnd()
            .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Skip(1)
            .Select(line => line.Split(';'))
            .Select(f => new CountryModel { EnglishShortName = f[0], Alpha2Code = f[1], Alpha3Code = f[2], Numeric = int.Parse(f[3]) })
            .ToArray();
    }
}
