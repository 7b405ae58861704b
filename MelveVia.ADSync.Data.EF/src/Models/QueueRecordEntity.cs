namespace MelveVia.ADSync.Data.EF.Models;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

using Api.Values;

/// <summary>
/// Stored in the QueueRecords table. RecordType decides how the row is read: ChangeId holds either
/// a change id or a page id, and PageId is only set for page begin and end records. SizeBytes is
/// the serialized size that QueueRecordEntityHelper sums against the page size when picking
/// records.
/// </summary>
[ExcludeFromCodeCoverage]
[Table("QueueRecords")]
public class QueueRecordEntity
{
    /// <summary>
    /// Gets or sets the id of the queue record.
    /// </summary>
    /// <value>
    /// The id of the queue record.
    /// </value>
    [Key]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the execution id.
    /// </summary>
    /// <value>
    /// The execution id.
    /// </value>
    public Guid ExecutionId { get; set; }

    /// <summary>
    /// Gets or sets the type of the record.
    /// </summary>
    /// <value>
    /// The type of the record.
    /// </value>
    public QueueRecordType RecordType { get; set; }

    /// <summary>
    /// Gets or sets the change or page id.
    /// </summary>
    /// <value>
    /// The change or page id.
    /// </value>
    public long ChangeId { get; set; }

    /// <summary>
    /// Gets or sets the serialized size.
    /// </summary>
    /// <value>
    /// The serialized size.
    /// </value>
    public int SizeBytes { get; set; }

    /// <summary>
    /// Gets or sets the page id.
    /// </summary>
    /// <value>
    /// The page id.
    /// </value>
    /// <remarks>
    /// If the queued record is a page begin or end then the page is identified.
    /// Pending changes use the <see cref="Id"/> to associate with the id.
    /// </remarks>
    public Guid? PageId { get; set; }

    /// <summary>
    /// Gets or sets the contents.
    /// </summary>
    /// <value>
    /// The serialized contents.
    /// </value>
    public string Contents { get; set; }
}
