/*
 * Holds the single value that the encrypt and decrypt converters return.
 */
namespace MelveVia.ADSync.Manage.Models.Conversion
{
    public class GenericConversionResult<T>
    {
        public T Value { get; set; }

    }
}
