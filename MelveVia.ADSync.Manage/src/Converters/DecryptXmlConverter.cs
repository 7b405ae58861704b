/*
 * Turns a parsed XML document into a decrypted object of type T. The document is deserialized, its
 * content is decrypted through the encryption service with the Manage shared secret from
 * MonitorOptions, and the result is flagged as no longer encrypted.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Services;
using Microsoft.Extensions.Options;
using System.Xml;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class DecryptXmlConverter<T> : ITypeConverter<DecryptXmlConversionContext,T> where T: IEncryptable
    {
        private readonly IOptions<MonitorOptions> _options;
        private readonly IEncryptionService _encryptionService;

        public DecryptXmlConverter(IEncryptionService encryptionService, IOptions<MonitorOptions> options)
        {
            _options = options;
            _encryptionService = encryptionService;
        }

        public T Convert(DecryptXmlConversionContext source, T destination, ResolutionContext context)
        {
            var deserialized = source.XmlDocument.Deserialize<T>();
            var sourceContext = new DecryptConversionContext<T> { SharedKey = _options.Value.Manage.SharedSecret!,Source = deserialized };
            deserialized = _encryptionService.Decrypt(sourceContext)!.Value;
            // Cleared after decryption so the object's Encrypted flag matches its plain content.
            deserialized.Encrypted = false;
            return deserialized;
        }
    }
}
