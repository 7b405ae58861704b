/*
 * Copies a queue record entity's fields onto a queue record. A supplied destination is filled in
 * place; otherwise a new record is created.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Data.EF.Models;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class QueueRecordEntityToQueueRecordConverter : ITypeConverter<QueueRecordEntity, QueueRecord>
    {
        public QueueRecord Convert(QueueRecordEntity source, QueueRecord destination, ResolutionContext context)
        {
            // When a destination is reused, any field not copied below keeps its earlier value.
            var record = destination ?? new QueueRecord();
            record.Id = source.Id;
            record.ChangeId = source.ChangeId;
            record.Contents = source.Contents;
            record.ExecutionId = source.ExecutionId;
            record.PageId = source.PageId;
            record.RecordType = source.RecordType;
            record.SizeBytes = source.SizeBytes;

            return record;
        }
    }
}
