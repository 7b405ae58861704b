/*
 * Produces the outgoing XML for a ManageResponse. The response is encrypted through the encryption
 * service with the Manage shared secret, serialized, and stripped of its XML declaration, and the
 * text is left in InboundChangesResult.Xml.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Helpers;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using MelveVia.Framework.Extensions;
using Microsoft.Extensions.Options;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class InboundChangesResultConverter : ITypeConverter<ManageResponse, InboundChangesResult>
    {
        private readonly IOptions<MonitorOptions> _options;
        private readonly IEncryptionService _encryptionService;

        public InboundChangesResultConverter(IEncryptionService encryptionService, IOptions<MonitorOptions> options)
        {
            _options = options;
            _encryptionService = encryptionService;
        }
        public InboundChangesResult Convert(ManageResponse source, InboundChangesResult destination, ResolutionContext context)
        {
            // Reuses a destination supplied by AutoMapper and otherwise creates a new result.
            var result = destination ?? new InboundChangesResult();
            var conversionContext = new EncryptConversionContext<ManageResponse> { SharedKey = _options.Value.Manage.SharedSecret!, Source = source };
            var encryptionResult = _encryptionService.Encrypt(conversionContext);
            result.Xml = encryptionResult.Value.Serialize();
            // Xml first holds the full serialized text and is then overwritten with the
            // declaration-free version.
            result.Xml = result.Xml.RemoveXmlDeclaration();
            return result;
        }
    }
}
