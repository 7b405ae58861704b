/*
 * Collects outbound changes of field type T from every domain. For each filter, it checks out the
 * tail updates left from the previous run. It then has the update-outbound command handler fill
 * one shared result, on the first host that does not fail as offline or with bad credentials.
 * Finally, it processes all changes together and stores their new tail updates.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Queries;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Util.Extensions;
using Serilog;
using ILogger = Serilog.ILogger;

namespace MelveVia.ADSync.Queries;

/// <summary>
/// Reads the changed and deleted objects of every domain's filters, trying each filter's hosts in
/// turn until one answers, and drops the fields that did not change since the last run.
/// </summary>
internal class ChangedQueryHandler<T> : IChangedQueryHandler<T> where T : Enum
{
    private readonly IScopedFacade _scopedFacade;
    private readonly IUpdateOutboundResultCommandHandler<T> _updateOutboundResultCommandHandler;
    private readonly ILogger _logger;

    public ChangedQueryHandler(IScopedFacade scopedFacade,
        IUpdateOutboundResultCommandHandler<T> updateOutboundResultCommandHandler, ILogger logger)
    {
        _scopedFacade = scopedFacade;
        _updateOutboundResultCommandHandler = updateOutboundResultCommandHandler;
        _logger = logger.ForContext<ChangedQueryHandler<T>>();
    }

    public async ValueTask<ChangedQueryResult<T>> ExecuteAsync(ChangedQuery query)
    {
        var result = new ChangedQueryResult<T>();
        foreach (var domain in query.Domains)
        {
            // Casting through object lets the compiler accept a conversion it cannot prove for a
            // generic T. Any T other than UserField takes GroupFilters.
            var filters = typeof(T) == typeof(UserField) ? (Filter<T>[])(object)domain.UserFilters : (Filter<T>[])(object)domain.GroupFilters;
            // A null filter array counts as empty, and every filter is first passed through the
            // monitor options' InitialiseFilter.
            foreach (var filter in (filters ?? Array.Empty<Filter<T>>()).Select(query.MonitorOptions.InitialiseFilter))
            {
                // Identifiers left over from the previous pass are queried again.
                query.TailUpdates = await _scopedFacade.DataCache.CheckoutPreviousTailUpdatesAsync(filter.IdentifierField, new[] { filter.Name })
                                    ?? Array.Empty<TailUpdate>();
                // Hosts are tried in order. An empty or missing host list leaves the filter
                // unqueried, and an exception of any other type ends the whole query.
                foreach (var host in domain.GetHostDetails())
                {
                    try
                    {
                        // Both passes, live objects first, run on the same host; another host is
                        // tried only if one of them fails.
                        foreach (var deleted in new[] { false, true })
                        {
                            await _updateOutboundResultCommandHandler.ExecuteAsync(new UpdateOutboundResultCommand<T>
                            {
                                Query = query, Result = result, Domain = domain, Filter = filter, Host = host,
                                Deleted = deleted, MappingFields = filter.Fields
                            });
                        }
                        // Leaves the host loop once both passes have succeeded, so later hosts are
                        // not queried.
                        break;
                    }
                    catch (Exception e) when (e is HostOfflineException or HostCredentialsInvalidException)
                    {
                        _logger.Error(e, "{Name} could not be queried; trying the next host.", host?.HostName);
                    }
                }
            }
        }

        // Changes from all domains are processed in one call, with each identifier collection
        // turned into an array.
        result.Changes = await _scopedFacade.Objects.ProcessOutboundChangesAsync(result.Changes.ToArray(),
            result.ChangedIdentifiers.ToDictionary(pair => pair.Key, pair => pair.Value.ToArray()));
        result.TailUpdates = result.Changes.SelectMany(change => change.Envelopes.Values.SelectMany(envelope => envelope.TailUpdates)).ToArray();
        // Storing is skipped when no processed change carries tail updates.
        if (result.TailUpdates.Any())
        {
            await _scopedFacade.DataCache.AddPreviousTailUpdatesAsync(result.TailUpdates);
        }
        return result;
    }
}
