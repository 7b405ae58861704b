/*
 * Declares a paged queue of records, scoped by record type and execution id. It can add records,
 * check out a page bounded by a byte size, count the records remaining or held by a page, fetch a
 * page and delete it.
 */
using System;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Services
{
    public interface IQueueRecordDataService
    {
        Task AddAsync(params QueueRecord[] records);
        /// <summary>
        /// The page id is nullable, so a caller can check out a page without naming an existing
        /// one.
        /// </summary>
        Task<QueueRecordPage> CheckoutPageAsync(QueueRecordType type, Guid executionId, int sizeBytes, Guid? checkoutPageId);
        Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId);
        Task<long> GetPageCountAsync(QueueRecordType queueRecordType, Guid executionId, Guid pageId);
        Task DeletePageAsync(Guid executionId, Guid pageId);
        Task<QueueRecordPage> GetPageAsync(QueueRecordType type, Guid executionId, Guid pageId);
    }
}
