/*
 * Finds countries in the configured list that match a search text, either exactly or by fuzzy
 * scoring, and returns each match with a score. Each call reads the country list from the injected
 * options, filters it in one of two modes, and wraps the finished list in a result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
 using FuzzySharp;
using MelveVia.Framework.Conversion.Country.Api.Models;
using MelveVia.Framework.Conversion.Country.Api.Queries;
using MelveVia.Framework.Api.Queries;
using Microsoft.Extensions.Options;

namespace MelveVia.Framework.Conversion.Country.Queries
{
    internal class CountryQueryHandler : ICountryQueryHandler
    {
        private readonly IOptions<CountryConversionOptions> _option;

        public CountryQueryHandler(IOptions<CountryConversionOptions> option)
        {
            _option = option;
        }
        
        public ValueTask<CountryQueryResult> ExecuteAsync(CountryQuery query)
        {
            var result = new List<CountryModelWithRatio>();
            // Fuzzy mode lowercases and trims both sides and keeps each country's best Fuzz.Ratio
            // over its codes, names and alternate names. For example, scores of 60 and 90 give 90,
            // which is kept when RatioLowerBounds is 90 or less.
            if(query.Fuzzy)
                result.AddRange(_option.Value.Countries
                    .Select(item => new
                    {
                        country = item,
                        ratio = new []
                            {item.Alpha2Code, item.Alpha3Code, item.EnglishShortName, item.Numeric.ToString()}
                            .Union(item.AlternateNames)
                            .Select(name => name.ToLower().Trim())
                            .Max(name => Fuzz.Ratio(name, query.SearchText.ToLower().Trim()))
                    })
                    .Where(item => item.ratio >= query.RatioLowerBounds)
                    .Select(item => new CountryModelWithRatio(item.country, item.ratio)));
            else
                result.AddRange(_option.Value.Countries
                    .Where(item => new []{item.Alpha2Code, item.Alpha3Code, item.EnglishShortName, item.Numeric.ToString()}.Any(name => name.Equals(query.SearchText, System.StringComparison.InvariantCultureIgnoreCase)))
                    .Select(item => new CountryModelWithRatio(item, 100)));
            // All work has already run synchronously, so the result is wrapped without awaiting.
            return ValueTask.FromResult(new CountryQueryResult {Countries = result});
        }
    }
}
