/*
 * Packs an object into a queue record by XML-serializing it into Contents and copying the
 * execution id and record type; QueueRecordConverter reverses the serialization.
 */
using System.Text;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Helpers;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class QueueRecordConversionContextToQueueRecordConverter<T> : ITypeConverter<QueueRecordConversionContext<T>, QueueRecord>
    {
        public QueueRecord Convert(QueueRecordConversionContext<T> source, QueueRecord? destination,
            ResolutionContext context)
        {
            var processRecord = destination ?? new QueueRecord();
            
            processRecord.Contents = XmlSerializerHelper.Serialize(source.Object);
            // The size is the UTF-8 byte count of the XML after its declaration is removed, so the
            // declaration does not count toward SizeBytes.
            processRecord.SizeBytes =
                Encoding.UTF8.GetByteCount(processRecord.Contents.RemoveXmlDeclaration());
            processRecord.ExecutionId = source.ExecutionId;
            processRecord.RecordType = source.RecordType;
            
            return processRecord;
        }
    }
}
