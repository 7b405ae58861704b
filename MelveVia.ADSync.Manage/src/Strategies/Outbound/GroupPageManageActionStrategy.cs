/*
 * Serves one page of group records for a manage action, resolving all scoped services from a fresh
 * DI scope created per call. A requested page delete runs first. When the action carries no
 * execution id, a new id is issued, directory group changes are queried and mapped into group and
 * membership queue records, those records are enqueued, and the query's delta bookmark is
 * returned. The page of groups for the id is then read from the queue, and the count still left is
 * reported. Any exception is logged and turned into a failure code carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Manage.Strategies.Inbound;
using MelveVia.ADSync.Manage.Values;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Serilog;
using SerilogTimings.Extensions;

namespace MelveVia.ADSync.Manage.Strategies.Outbound
{
  using Str = Resources.Strings;
  internal class GroupPageManageActionStrategy : IManageActionStrategy
  {
    private readonly IOptions<MonitorOptions> _options;
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogger _logger;
    private readonly IMapper _mapper;
    private readonly IExecutionIdService _executionIdService;
    /// <summary>
    /// Not readonly: it is reassigned from each ExecuteAsync call's scope, and
    /// QueryGroupChangesAsync relies on it being set before it runs.
    /// </summary>
    private IManageQueueService _manageQueueService;

    public GroupPageManageActionStrategy(
      IOptions<MonitorOptions> options,
      IServiceScopeFactory serviceScopeFactory,
      ILogger logger,
      IMapper mapper,
      IExecutionIdService executionIdService
    )
    {
      _options = options;
      _serviceScopeFactory = serviceScopeFactory;
      _logger = logger;
      _mapper = mapper;
      _executionIdService = executionIdService;
    }

    public ManageActionType[] ActionTypes => new[] { ManageActionType.GroupPage };

    public async ValueTask<ManageResult> ExecuteAsync( ManageAction manageAction )
    {
      ManageResult manageResult = new();

      using IServiceScope serviceScope = _serviceScopeFactory.CreateScope();

      IScopedFacade _ = serviceScope.ServiceProvider.GetRequiredService<IScopedFacade>();

      try
      {
        // Resolved first because both the delete below and QueryGroupChangesAsync use this field.
        _manageQueueService = serviceScope.ServiceProvider.GetRequiredService<IManageQueueService>();

        // Execute delete request:
        if( manageAction.DeletePageId.HasValue && manageAction.DeletePageId != Guid.Empty )
          await _manageQueueService.DeletePageAsync(
            manageAction.ExecutionId ?? Guid.Empty,
            manageAction.DeletePageId ?? Guid.Empty
          );

        // Determine ExecutionId:
        if( !manageAction.ExecutionId.HasValue || manageAction.ExecutionId == Guid.Empty )
        {
          // A missing or Guid.Empty id starts a new execution. Only in this branch is the
          // directory queried and the queue filled, so later calls passing this id read from the
          // already filled queue.
          manageResult.ExecutionId = _executionIdService.GetExecutionId();
          manageResult.DeltaBookmark = await QueryGroupChangesAsync(
            manageResult.ExecutionId ?? Guid.Empty,
            manageAction,
            serviceScope
          );
        }
        else
        {
          // A continuing execution runs no query, so DeltaBookmark is not assigned here.
          manageResult.ExecutionId = manageAction.ExecutionId;
        }

        // Get Group Records:
        manageResult.Groups = await _manageQueueService.GetObjectsFromQueueAsync<ManageGroup>(
          QueueRecordType.Group,
          manageResult.ExecutionId ?? Guid.Empty,
          manageAction,
          manageResult
        );

        // Counted after this page has been fetched, so it reflects what is still queued for this
        // execution id.
        manageResult.Remaining = await _manageQueueService.GetRemainingCountAsync(
          QueueRecordType.Group,
          manageResult.ExecutionId ?? Guid.Empty
        );

        // Reached only when every step above completed; a throw anywhere skips this and the catch
        // sets the failure code instead.
        manageResult.Code = Constants.CODE_SUCCESS;
      }
      catch( Exception exc )
      {
        _logger.Error( exc, "Execute Failed" );
        manageResult.Code = Constants.CODE_FAILURE;
        manageResult.Message = exc.Message;
      }

      return manageResult;
    }

    /// <summary>
    /// Queries only the configured default domain. All resulting groups and memberships are tagged
    /// with the same execution id and added in a single AddToQueueAsync call, with groups placed
    /// before memberships in the array.
    /// </summary>
    private async Task<int> QueryGroupChangesAsync( Guid executionId, ManageAction manageAction, IServiceScope serviceScope )
    {
      DirectoryChanges<GroupField> response = await QueryDirectoryChangesAsync(
        manageAction,
        new[] { _options.Value.DefaultDomain },
        serviceScope
      );

      // Convert Response to ManageGroup List
      ManageGroupConversionResult manageGroupResponse = _mapper.Map<ManageGroupConversionResult>( response.Envelopes );
      List<QueueRecord> insertQueue = new();

      insertQueue.AddRange( manageGroupResponse.Groups.Select( x => _mapper.Map<QueueRecord>( new QueueRecordConversionContext<ManageGroup>
      {
        ExecutionId = executionId,
        Object = x,
        RecordType = QueueRecordType.Group,
      }) ) );

      insertQueue.AddRange( manageGroupResponse.Members.Select( x => _mapper.Map<QueueRecord>( new QueueRecordConversionContext<ManageMember>
      {
        ExecutionId = executionId,
        Object = x,
        RecordType = QueueRecordType.GroupMembership,
      }) ) );

      await _manageQueueService.AddToQueueAsync( insertQueue.ToArray() );

      // This bookmark is reported to the caller only on the call that started the execution.
      return response.DeltaBookmark;
    }

    private async Task<DirectoryChanges<GroupField>> QueryDirectoryChangesAsync( ManageAction manageAction, DomainDetails[] domains, IServiceScope serviceScope )
    {
      IQueryService queryService = serviceScope.ServiceProvider.GetRequiredService<IQueryService>();
      DirectoryChanges<GroupField> response = new();

      // A null or empty domain list skips the query entirely and returns an empty
      // DirectoryChanges.
      if( domains?.Any() ?? false )
      {
        // Bookmarks and changed identifiers are restored before the query runs. Changed
        // identifiers are stored only after the query succeeds, so a throwing query leaves them
        // unstored.
        await queryService.RestoreBookmarks( manageAction, domains );

        await queryService.RestoreChangedIdentifiers();

        // Perform AD Queries using the given domains:
        using( _logger.TimeOperation( "Group DirectoryChanges Query" ) )
        {
          response = await queryService.Query<GroupField>(
            domains.ToArray(),
            serviceScope,
            ChangeType.Group // The bookmarks RestoreBookmarks stored for groups
          );
        }

        await queryService.StoreChangedIdentifiers();
      }

      return response;
    }
  }
}
