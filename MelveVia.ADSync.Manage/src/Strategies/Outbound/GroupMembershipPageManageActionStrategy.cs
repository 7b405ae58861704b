/*
 * Handles group-membership page actions by opening a DI scope, resolving the queue service,
 * optionally deleting the page named in the action, then reading member objects from the queue
 * into a result. Any exception is logged and turned into a failure code and message instead of
 * being thrown.
 */
using System;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Manage.Strategies.Inbound;
using MelveVia.ADSync.Manage.Values;
using MelveVia.ADSync.Util;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace MelveVia.ADSync.Manage.Strategies.Outbound
{
    internal class GroupMembershipPageManageActionStrategy : IManageActionStrategy
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger _logger;

        public GroupMembershipPageManageActionStrategy(IServiceScopeFactory serviceScopeFactory, ILogger logger)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _logger = logger;
        }

        /// <summary>
        /// A new array is built on each read, and it lists only the GroupMembershipPage action
        /// type.
        /// </summary>
        public ManageActionType[] ActionTypes => new[] 
                                                 {
                                                     ManageActionType.GroupMembershipPage
                                                 };

        public async ValueTask<ManageResult> ExecuteAsync(ManageAction action)
        {
            var result = new ManageResult();
            // The scope is disposed when the method returns, so the resolved queue service must
            // not be kept beyond this call.
            using var scope = _serviceScopeFactory.CreateScope();

            try
            {
                result.ExecutionId = action.ExecutionId;
                var manageQueueService = scope.ServiceProvider.GetRequiredService<IManageQueueService>();
                
                // The delete runs before the fetch, and a null execution id is passed as
                // Guid.Empty.
                if (action.DeletePageId != null)
                {
                    await manageQueueService.DeletePageAsync(action.ExecutionId ?? Guid.Empty, action.DeletePageId ?? Guid.Empty);
                }

                WriteTimeToDebugConsole.WriteTimeToConsole("      - Fetching member objects", false);
                result.Members = await manageQueueService.GetObjectsFromQueueAsync<ManageMember>(
                    QueueRecordType.GroupMembership, result.ExecutionId ?? Guid.Empty, action, result);

                WriteTimeToDebugConsole.WriteTimeToConsole("      - Fetch & Generate member complete", false);
                // Success is set only after both awaits finish, so an exception skips it and
                // leaves Members unset if the fetch threw.
                result.Code = Constants.CODE_SUCCESS;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Manage failed to get page of group members");
                result.Code = Constants.CODE_FAILURE;
                result.Message = e.Message;
            }

            return result;
        }

    }
}
