/*
 * Collects directory changes for one change type by running a changed-objects query handler,
 * resolved from the caller's scope, until it stops returning tail updates. Bookmarks and changed
 * identifiers live in two instance dictionaries keyed by change type, and Query sends the current
 * contents of both into every ChangedQuery. RestoreBookmarks and RestoreChangedIdentifiers each
 * replace their whole dictionary, dropping anything earlier queries recorded.
 * StoreChangedIdentifiers hands the identifier map to the scoped facade.
 */
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Queries;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models;
using MelveVia.Framework.Api.Queries;
using MelveVia.Framework.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using static MelveVia.ADSync.Api.Values.GroupField;
using System.Linq.Expressions;
using MelveVia.ADSync.Manage.Models.Manage;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Manage.Services
{
    internal class QueryService : IQueryService
    {
        private readonly IScopedFacade _scopedFacade;
        private readonly IOptions<MonitorOptions> _options;

        public QueryService(IScopedFacade scopedFacade, IOptions<MonitorOptions> options)
        {
            _scopedFacade = scopedFacade;
            _options = options;
        }

        /// <summary>
        /// Per change type, maps an int key to a bookmark string; RestoreBookmarks fills the Group
        /// entry with filter ids as keys.
        /// </summary>
        private IDictionary<ChangeType, Dictionary<int, string>> _bookmarks = new Dictionary<ChangeType, Dictionary<int, string>>();
        /// <summary>
        /// Per change type, maps an int key to identifier arrays; Query sends these in every
        /// ChangedQuery and merges each result's identifiers back in.
        /// </summary>
        private IDictionary<ChangeType, Dictionary<int, string[]>> _changedIdentifiers = new Dictionary<ChangeType, Dictionary<int, string[]>>();

        public async Task<DirectoryChanges<T>> Query<T>(DomainDetails[] domainDetails,
            IServiceScope serviceScope,
            ChangeType changeType) where T : Enum
        {
            var queryHandler = serviceScope.ServiceProvider
                .GetRequiredService<IChangedQueryHandler<T>>();

            var objects = new DirectoryChanges<T>();

            var bookmarks = GetBookmarks(changeType);

            var changedIdentifiers = GetChangedIdentifiers(changeType);

            var tailUpdates = Array.Empty<TailUpdate>();

            bool hasTail;

            // Each pass resends the bookmarks and identifiers merged so far, together with the
            // tail updates returned by the previous pass; the loop ends when a result has no tail
            // updates.
            do
            {
                var result = await queryHandler
                    .ExecuteAsync(new ChangedQuery { ChangedIdentifiers = changedIdentifiers, LowerBounds = bookmarks, MonitorOptions = _options.Value, Domains = domainDetails, TailUpdates = tailUpdates });

                foreach (var (key, value) in result.Bookmarks)
                {
                    bookmarks.AddOrUpdate(key, value);

                    // Only numeric bookmarks count here: with results "120" and "250",
                    // DeltaBookmark ends at 250 unless it was already higher, while a non-numeric
                    // value is stored above but skipped.
                    if (int.TryParse(value, out var deltaBookmark) && deltaBookmark > objects.DeltaBookmark)
                        objects.DeltaBookmark = deltaBookmark;
                }

                foreach (var (key, value) in result.ChangedIdentifiers)
                {
                    changedIdentifiers.AddOrUpdate(key, value.ToArray());
                }

                // Earlier envelopes for any identifier in this result are dropped before the
                // result's changes are appended, so an object seen in several passes keeps only
                // the entries from the latest pass that reported it.
                objects.Envelopes.RemoveAll(change => result.Changes.Any(c => c.ObjectIdentifier.Identifier == change.ObjectIdentifier.Identifier));
                objects.Envelopes.AddRange(result.Changes);

                tailUpdates = result.TailUpdates;

                hasTail = tailUpdates.HasItems();

            } while (hasTail);

            return objects;
        }

        public Task RestoreBookmarks(ManageAction manageAction, DomainDetails[] domains)
        {
            // This replaces every saved bookmark, including any change type other than Group.
            // ToDictionary throws if two domains share a FilterId. A DeltaBookmark on the action
            // overrides each filter's SeedBookmark.
            _bookmarks = new Dictionary<ChangeType, Dictionary<int, string>>
            {
                {
                    ChangeType.Group,
                    domains.SelectMany(domain => domain.GroupFilters.Select(f => f))
                        .ToDictionary(filter => filter.FilterId, filter => manageAction.DeltaBookmark.HasValue ? manageAction.DeltaBookmark.ToString() : filter.SeedBookmark)
                }
            };
            return Task.CompletedTask;
        }

        public async Task RestoreChangedIdentifiers()
        {
            // Replaces the whole map for every change type, including identifiers that queries
            // gathered since the last restore.
            _changedIdentifiers = await _scopedFacade.Objects.RestoreChangedIdentifiersAsync();
        }

        public async Task StoreChangedIdentifiers()
        {
            await _scopedFacade.Objects.StoreChangedIdentifiersAsync(_changedIdentifiers);
        }

        public Dictionary<int, string[]> GetChangedIdentifiers(ChangeType changeType)
        {
            return _changedIdentifiers.AddOrGet(changeType, new Dictionary<int, string[]>());
        }

        public Dictionary<int, string> GetBookmarks(ChangeType changeType)
        {
            return _bookmarks.AddOrGet(changeType, new Dictionary<int, string>());
        }
    }
}
