/*
 * Options holding a country array, which is empty by default rather than null.
 */
namespace MelveVia.Framework.Conversion.Country.Api.Models
{
    public class CountryConversionOptions
    {
        public CountryModel[] Countries { get; set; } = new CountryModel[0];
    }
}
