/*
 * Query by search text, defaulting to fuzzy matching with a ratio lower bound of 75.
 */
using MelveVia.Framework.Api.Queries;

namespace MelveVia.Framework.Conversion.Country.Api.Queries
{
	public class CountryQuery : IQuery
	{
		public string SearchText { get; set; }
		public bool Fuzzy { get; set; } = true;
		public int RatioLowerBounds { get; set; } = 75;
	}
}
