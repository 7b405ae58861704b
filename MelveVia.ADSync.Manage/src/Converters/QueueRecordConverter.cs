/*
 * Reads a queue record back into an object: the XML in Contents is deserialized as T and wrapped
 * in a QueueRecordConversionResult, reusing a destination if AutoMapper supplies one.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Helpers;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class QueueRecordConverter<T> : ITypeConverter<QueueRecord, QueueRecordConversionResult<T>>
    {
        public QueueRecordConversionResult<T> Convert(QueueRecord source, QueueRecordConversionResult<T>? destination,
            ResolutionContext context)
        {
            var result = destination ?? new QueueRecordConversionResult<T>();
            
            result.Value = XmlSerializerHelper.Deserialize<T>(source.Contents);

            return result;
        }
    }
}
