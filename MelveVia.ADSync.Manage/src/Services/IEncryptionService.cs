/*
 * Encrypts or decrypts the value in a conversion context, returning a GenericConversionResult of
 * the same T.
 */
using MelveVia.ADSync.Manage.Models.Conversion;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IEncryptionService
    {
        GenericConversionResult<T> Encrypt<T>(EncryptConversionContext<T> context);

        GenericConversionResult<T> Decrypt<T>(DecryptConversionContext<T> context);
    }
}
