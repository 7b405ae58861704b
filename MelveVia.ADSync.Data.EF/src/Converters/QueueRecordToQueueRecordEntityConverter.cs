/*
 * An AutoMapper type converter that copies all seven fields of a QueueRecord, Id and PageId
 * included, onto the given entity, or onto a new one when none is given, and returns it.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Data.EF.Models;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class QueueRecordToQueueRecordEntityConverter : ITypeConverter<QueueRecord, QueueRecordEntity>
    {
        public QueueRecordEntity Convert(QueueRecord source, QueueRecordEntity destination, ResolutionContext context)
        {
            // This mirrors QueueRecordEntityToQueueRecordConverter field for field. Any field
            // added to one converter needs adding to the other.
            var record = destination ?? new QueueRecordEntity();
            record.Id = source.Id;
            record.ChangeId = source.ChangeId;
            record.Contents = source.Contents;
            record.ExecutionId = source.ExecutionId;
            record.PageId = source.PageId;
            record.RecordType = source.RecordType;
            record.SizeBytes = source.SizeBytes;

            // Because the destination is reused, mapping onto an entity that is already loaded
            // updates that entity in place.
            return record;
        }
    }
}
