/*
 * A query handler type bound to CountryQuery and its CountryQueryResult.
 */
using MelveVia.Framework.Api.Queries;

namespace MelveVia.Framework.Conversion.Country.Api.Queries
{
    public interface ICountryQueryHandler : IQueryHandler<CountryQuery, CountryQueryResult>
    {
    }
}
