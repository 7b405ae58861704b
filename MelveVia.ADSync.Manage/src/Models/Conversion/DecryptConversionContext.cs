/*
 * Pairs a value of any type with a shared key, for DecryptConverter.
 */
namespace MelveVia.ADSync.Manage.Models.Conversion
{
    public class DecryptConversionContext<T>
    {
        public T Source { get; set; }
        public string SharedKey { get; set; }
    }
}
