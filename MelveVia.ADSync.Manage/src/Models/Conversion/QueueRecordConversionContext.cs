/*
 * Wraps an object of any type with an execution id and a record type, so the profile can map it to
 * a QueueRecord.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Manage.Models.Conversion
{
    [ExcludeFromCodeCoverage]
    public class QueueRecordConversionContext<T>
    {
        public T Object { get; set; }
        public Guid ExecutionId { get; set; }
        public QueueRecordType RecordType { get; set; }
    }
}
