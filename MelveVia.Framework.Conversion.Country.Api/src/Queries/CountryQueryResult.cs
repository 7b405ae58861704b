/*
 * Result of matched countries with their ratios; the list has no default, so it stays null until
 * set.
 */
using MelveVia.Framework.Api.Queries;
using MelveVia.Framework.Conversion.Country.Api.Models;
using System.Collections.Generic;

namespace MelveVia.Framework.Conversion.Country.Api.Queries
{
    public class CountryQueryResult : IQueryResult
    {
        public IEnumerable<CountryModelWithRatio> Countries { get; set; }
    }
}
