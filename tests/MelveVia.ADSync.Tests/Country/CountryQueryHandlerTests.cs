/*
 * Checks country lookup through the real conversion registration. It covers exact matches by
 * alpha-2 code, alpha-3 code or name, a fuzzy match on a misspelt name, and an empty result for an
 * unknown name.
 */
using MelveVia.Framework.Conversion.Country.Api.Queries;
using MelveVia.Framework.Conversion.Country.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.Country;

public class CountryQueryHandlerTests
{
    /// <summary>
    /// The handler is built once per test, because xUnit creates a new class instance for each
    /// test.
    /// </summary>
    private readonly ICountryQueryHandler _handler = new ServiceCollection().AddCountryConversion()
        .BuildServiceProvider().GetRequiredService<ICountryQueryHandler>();

    [Theory]
    [InlineData("gb", "GB")]
    [InlineData("USA", "US")]
    [InlineData("germany", "DE")]
    public async Task ExactLookupFindsCountryByCodeOrName(string searchText, string alpha2)
    {
        // Fuzzy matching is switched off, so the match must be exact and reports a ratio of 100.
        var result = await _handler.ExecuteAsync(new CountryQuery { SearchText = searchText, Fuzzy = false });

        var country = Assert.Single(result.Countries);
        Assert.Equal((alpha2, 100), (country.Alpha2Code, country.Ratio));
    }

    [Fact]
    public async Task FuzzyLookupFindsMisspeltName()
    {
        // Fuzzy is left at its default, and the test expects a near spelling to still find exactly
        // one country.
        var result = await _handler.ExecuteAsync(new CountryQuery { SearchText = "Germny" });

        var country = Assert.Single(result.Countries);
        Assert.Equal(("Germany", "DEU", 276), (country.EnglishShortName, country.Alpha3Code, country.Numeric));
    }

    [Fact]
    public async Task NoMatchGivesEmptyResult()
    {
        // An unmatched name gives an empty list rather than an error.
        var result = await _handler.ExecuteAsync(new CountryQuery { SearchText = "Atlantis" });

        Assert.Empty(result.Countries);
    }
}
