using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Converters;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Services
{
    /// <summary>
    /// Queues the objects of a GroupPage batch and hands them back in pages.
    /// </summary>
    internal class ManageQueueService : IManageQueueService
    {
        private readonly IQueueRecordDataService _queueRecordDataService;
        private readonly IMapper _mapper;

        public ManageQueueService(IQueueRecordDataService queueRecordDataService, IMapper mapper)
        {
            _queueRecordDataService = queueRecordDataService;
            _mapper = mapper;
        }

        public Task AddToQueueAsync(QueueRecord[] records) => _queueRecordDataService.AddAsync(records);

        public Task DeletePageAsync(Guid executionId, Guid pageId) => _queueRecordDataService.DeletePageAsync(executionId, pageId);

        /// <summary>
        /// A pageId reads that page again; otherwise the checkoutPageId page is resumed or a new
        /// page of up to pageSize bytes is checked out. Remaining counts the records still on no
        /// page once this page is taken.
        /// </summary>
        public async Task<List<T>> GetObjectsFromQueueAsync<T>(QueueRecordType type, Guid executionId, ManageAction action, ManageResult result)
        {
            var page = action.PageId is { } pageId
                ? await _queueRecordDataService.GetPageAsync(type, executionId, pageId)
                : await _queueRecordDataService.CheckoutPageAsync(type, executionId, action.PageSize, action.CheckoutPageId);

            result.PageId = page.PageId;
            result.Remaining = await _queueRecordDataService.GetRemainingCountAsync(type, executionId);
            return page.Records.Select(r => _mapper.Map<QueueRecordConversionResult<T>>(r).Value).ToList();
        }

        public Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId) => _queueRecordDataService.GetRemainingCountAsync(type, executionId);
    }
}
