/*
 * Pages through queued records of one record type and execution. AddAsync stores the records.
 * CheckoutPageAsync either re-reads a page already handed out or stamps unpaged records with a
 * fresh page id and reads them back. DeletePageAsync removes a page's records. A caller that
 * passes an earlier page id gets the same records again, as long as that page has not been
 * deleted.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Helpers;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.ADSync.Data.EF.Sqlite.Repositories;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Data.EF.Sqlite.Services
{
    /// <summary>
    /// Hands out queued records in pages: a page is the set of records stamped with one page id.
    /// </summary>
    public class QueueRecordDataService : IQueueRecordDataService
    {
        private readonly IQueueRecordRepository _queueRecordRepository;
        private readonly IMapper _mapper;

        public QueueRecordDataService(IQueueRecordRepository queueRecordRepository, IMapper mapper)
        {
            _queueRecordRepository = queueRecordRepository;
            _mapper = mapper;
        }

        public Task AddAsync(params QueueRecord[] records) =>
            _queueRecordRepository.AddManyAsync(records.Select(r => _mapper.Map<QueueRecordEntity>(r)).ToArray());

        public async Task<QueueRecordPage> CheckoutPageAsync(QueueRecordType type, Guid executionId, int sizeBytes, Guid? checkoutPageId)
        {
            // No records are stamped on this path. sizeBytes is ignored and the page is returned
            // as stored, or empty if it was already deleted.
            if (checkoutPageId is { } resumedPageId)
                return await GetPageAsync(type, executionId, resumedPageId);

            // The biggest unpaged records that fit sizeBytes (at least one) are stamped with a new page id.
            var keys = QueueRecordEntityHelper.GetKeysWithinSizeBounds(
                await _queueRecordRepository.GetRecordSizesAsync(type, executionId), sizeBytes).ToArray();
            // With no keys, the query finds nothing, no entity is updated, and the caller gets an
            // empty page under a new id.
            var entities = (await _queueRecordRepository.GetAsync(e => keys.Contains(e.Id))).ToArray();
            var pageId = Guid.NewGuid();
            foreach (var entity in entities)
                entity.PageId = pageId;
            // The stamp goes through the repository first, so the read by PageId that follows can
            // find these records.
            await _queueRecordRepository.UpdateManyAsync(entities);

            return await GetPageAsync(type, executionId, pageId);
        }

        public Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId) =>
            _queueRecordRepository.GetRemainingCountAsync(type, executionId);

        public Task<long> GetPageCountAsync(QueueRecordType queueRecordType, Guid executionId, Guid pageId) =>
            _queueRecordRepository.GetPageCountAsync(queueRecordType, executionId, pageId);

        /// <summary>
        /// Only execution and page are matched, so records of every RecordType in that page are
        /// removed.
        /// </summary>
        public Task DeletePageAsync(Guid executionId, Guid pageId) =>
            _queueRecordRepository.DeleteAsync(e => e.ExecutionId == executionId && e.PageId == pageId);

        public async Task<QueueRecordPage> GetPageAsync(QueueRecordType type, Guid executionId, Guid pageId)
        {
            // Records are ordered by Id after the fetch, so a page always lists its records in
            // ascending Id.
            var entities = await _queueRecordRepository.GetAsync(e => e.RecordType == type && e.ExecutionId == executionId && e.PageId == pageId);
            return new QueueRecordPage
            {
                PageId = pageId,
                ExecutionId = executionId,
                RecordType = type,
                Records = entities.OrderBy(e => e.Id).Select(e => _mapper.Map<QueueRecord>(e)).ToArray()
            };
        }
    }
}
