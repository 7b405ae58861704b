using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IEncryptionService
    {
        GenericConversionResult<T> Encrypt<T>(EncryptConversionContext<T> context);

        GenericConversionResult<T> Decrypt<T>(DecryptConversionContext<T> context);
    }

    internal interface IExecutionIdService
    {
        Guid GetExecutionId();
    }

    internal interface IManageOptionsService
    {
        ManageOptions Value { get; }
    }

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

    internal interface IManageUserService
    {
        string GetUserDn(ManageUser user, string primaryDomain);

        ValueTask<string> GetNameAsync(ManageUser user);
    }

    internal interface IQueryService
    {
        Task<DirectoryChanges<T>> Query<T>(DomainDetails[] domainDetails, IServiceScope serviceScope, ChangeType changeType) where T : Enum;

        Task RestoreBookmarks(ManageAction manageAction, DomainDetails[] domains);

        Task RestoreChangedIdentifiers();

        Task StoreChangedIdentifiers();
    }
}
