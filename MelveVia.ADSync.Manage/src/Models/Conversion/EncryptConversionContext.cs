/*
 * Pairs a value of any type with a shared key, for EncryptConverter.
 */
namespace MelveVia.ADSync.Manage.Models.Conversion
{
    public class EncryptConversionContext<T>
    {
        public T Source { get; set; }
        public string SharedKey { get; set; }
    }
}
