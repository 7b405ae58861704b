/*
 * Produces the encrypted form of a source object. The value returned by JsonClone is encrypted in
 * place by EncryptionHelper.EncryptObject with the supplied shared key, then returned wrapped in a
 * GenericConversionResult.
 */
using AutoMapper;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class EncryptConverter<T> : ITypeConverter<EncryptConversionContext<T>, GenericConversionResult<T>> where T : new()
    {
        public GenericConversionResult<T> Convert(EncryptConversionContext<T> source, GenericConversionResult<T> destination, ResolutionContext context)
        {
            var result = new GenericConversionResult<T> { Value = source.Source.JsonClone() };
            Helpers.EncryptionHelper.EncryptObject(result.Value, source.SharedKey);
            return result;
        }
    }
}
