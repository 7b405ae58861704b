/*
 * Produces the decrypted form of a source object. The value returned by JsonClone is decrypted in
 * place by EncryptionHelper.DecryptObject with the supplied shared key, then returned wrapped in a
 * GenericConversionResult.
 */
using AutoMapper;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class DecryptConverter<T> : ITypeConverter<DecryptConversionContext<T>, GenericConversionResult<T>>
    {
        public GenericConversionResult<T> Convert(DecryptConversionContext<T> source, GenericConversionResult<T> destination, ResolutionContext context)
        {
            var result = new GenericConversionResult<T> { Value = source.Source.JsonClone() };
            Helpers.EncryptionHelper.DecryptObject(result.Value, source.SharedKey);
            return result;
        }
    }
}
