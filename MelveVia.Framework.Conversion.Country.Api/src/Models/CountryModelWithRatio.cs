/*
 * A country plus an integer ratio; the constructor copies the name, codes and numeric value from a
 * country that must be non-null.
 */
namespace MelveVia.Framework.Conversion.Country.Api.Models
{
	public class CountryModelWithRatio : CountryModel
	{
		public CountryModelWithRatio(CountryModel country, int ratio)
		{
			Numeric = country.Numeric;
			Alpha2Code = country.Alpha2Code;
			Alpha3Code = country.Alpha3Code;
			EnglishShortName = country.EnglishShortName;
			Ratio = ratio;
		}

		public int Ratio { get; set; }
	}
}
