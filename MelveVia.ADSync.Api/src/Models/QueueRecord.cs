/*
 * A queued record and a page of records. A record's PageId stays null until a page checkout stamps
 * it, and a page's Records default to an empty array rather than null.
 */
using System;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    public class QueueRecord
    {
        public long Id { get; set; }
        public long ChangeId { get; set; }
        public string Contents { get; set; }
        public Guid ExecutionId { get; set; }
        public Guid? PageId { get; set; }
        public QueueRecordType RecordType { get; set; }
        public int SizeBytes { get; set; }
    }

    public class QueueRecordPage
    {
        public Guid PageId { get; set; }
        public Guid ExecutionId { get; set; }
        public QueueRecordType RecordType { get; set; }
        public QueueRecord[] Records { get; set; } = Array.Empty<QueueRecord>();
    }
}
