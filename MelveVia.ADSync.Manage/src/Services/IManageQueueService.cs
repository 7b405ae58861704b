using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IManageQueueService
    {
        Task AddToQueueAsync(QueueRecord[] records);

        Task DeletePageAsync(Guid executionId, Guid pageId);

        /// <summary>
        /// Reads one page of queued objects and sets the result's PageId to that page.
        /// </summary>
        Task<List<T>> GetObjectsFromQueueAsync<T>(QueueRecordType type, Guid executionId, ManageAction action, ManageResult result);

        Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId);
    }
}
