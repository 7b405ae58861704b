/*
 * Configuration of countries to add, alternate names keyed by string, and strings to remove; every
 * collection starts empty rather than null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.Framework.Conversion.Country.Api.Models
{
	[ExcludeFromCodeCoverage]
	public class CountryConfig
	{
		public IEnumerable<CountryModel> Additions { get; set; } = new CountryModel[0];
		public IDictionary<string, string[]> AlternateNames { get; set; } = new Dictionary<string, string[]>();
		public IEnumerable<string> Removals { get; set; } = new string[0];
	}
}
