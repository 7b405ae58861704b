/*
 * One country's English short name, alpha codes, numeric code and alternate names; the names
 * default to empty.
 */
namespace MelveVia.Framework.Conversion.Country.Api.Models
{
    public class CountryModel
    {
        public string EnglishShortName { get; set; }
        public string Alpha2Code { get; set; }
        public string Alpha3Code { get; set; }
        public int Numeric { get; set; }
        public string[] AlternateNames { get; set; } = new string[0];
    }


}
