/*
 * Turns the changed or deleted directory entries found for one filter into change envelopes,
 * changed identifiers and bookmarks on the command's result. The repository is connected to the
 * mapped host first, at the deleted-objects container when Deleted is set, and then returns
 * entries as attribute-name to string-array dictionaries. A serial pass records each entry's
 * identifier. A parallel pass then builds one ChangeEnvelope per entry, with per-field values
 * produced by the mapper. Bookmarks collected during that pass are written to the result only
 * after it ends, and COMExceptions are routed to the directory-services exception handler with the
 * host.
 */
#nullable enable

using AutoMapper;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Helpers;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.ADSync.Util;
using MelveVia.ADSync.Util.Helpers;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using MelveVia.Framework.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace MelveVia.ADSync.DirectoryServices.Commands
{
    /// <summary>
    /// Generic over the field enum T, which keys each envelope's per-field values and selects the
    /// mapping contexts used for the outbound fields.
    /// </summary>
    internal class DirectoryServicesUpdateOutboundResultCommandHandler<T> : IUpdateOutboundResultCommandHandler<T> where T : Enum
    {
        private readonly IMapper _mapper;
        private readonly IObjectsRepository _objectsRepository;

        /// <summary>
        /// Static in a generic class, so one executer is shared by all handlers of the same closed
        /// type T; it re-runs the envelope build when that build throws.
        /// </summary>
        protected static IRetryExecuter RetryExecuter = ADSync.Util.RetryHelper.GetDefault();

        public DirectoryServicesUpdateOutboundResultCommandHandler(IMapper mapper, IObjectsRepository objectsRepository)
        {
            _mapper = mapper;
            _objectsRepository = objectsRepository;
        }

        public Task ExecuteAsync(UpdateOutboundResultCommand<T> command)
        {
            var timer = new Stopwatch();
            try
            {
                // Connect must precede GetDeleted or GetChanged, which read from this connection;
                // with Deleted set, the search base becomes the one returned by
                // DistinguishedNameHelper.GetDeletedDn.
                _objectsRepository.Connect(
                    _mapper.Map<DirectoryServicesHost>(command.Host),
                    command.Deleted ? DistinguishedNameHelper.GetDeletedDn(command.Filter.SearchBase) : command.Filter.SearchBase
                );

                var entries = command.Deleted
                    ? _objectsRepository.GetDeleted(command.Query, command.Filter, command.MappingFields)
                    : _objectsRepository.GetChanged(command.Query, command.Filter, command.MappingFields);

                // With no entries nothing is added to the result and the stopwatch is never
                // started.
                if (entries.Count > 0)
                {
                    var bookmarks = new List<TemporaryBookmarks>();

                    WriteTimeToDebugConsole.WriteTimeToConsole($@"Parsing Changed Entry fields");
                    timer.Start();
                    // Serial pass that fills the identifier list under the filter's FilterId;
                    // AddOrGet creates the list on first use, so later entries append to the same
                    // list.
                    foreach (var e in entries)
                    {
                        if (command.Filter.IdentifierField.Equals(@"objectSid"))
                        {
                            var ssid = SidHelper.GetSsidStringFromLdapStringArraySafe(e);
                            command.Result.ChangedIdentifiers.AddOrGet(command.Filter.FilterId, new List<string>())
                                .Add(ssid);
                        } else {
                            // For any other identifier field, only the first value of that
                            // attribute is used.
                            command.Result.ChangedIdentifiers.AddOrGet(command.Filter.FilterId, new List<string>()).Add(e[command.Filter.IdentifierField][0]);
                        }
                    }

                    // Falls back to 3 when the query carries no positive MaximumParallelism.
                    var maximumParallelism = GetMaximumParallelism(command);
                    WriteTimeToDebugConsole.WriteTimeToConsole($"Running Process with Maximum Parallelism of {maximumParallelism}");
                    Parallel.ForEach(entries, new ParallelOptions()
                    {
                        MaxDegreeOfParallelism = maximumParallelism
                    }, e =>
                    {
                        // Each entry must carry objectGUID and objectSid; objectSid arrives as one
                        // string per byte and is parsed into a byte array before the SID string is
                        // derived.
                        var guid = e["objectGUID"][0];
                        var sid = Array.ConvertAll(e["objectSid"], Byte.Parse);
                        var ssid = SidHelper.GetSsidStringFromLdapStringArraySafe(sid);
                        
                        string identifier = String.Empty;
                        // Uses the same rule as the serial pass, so the bookmark and the envelope
                        // use the identifier that was recorded in ChangedIdentifiers.
                        if (command.Filter.IdentifierField.Equals(@"objectSid"))
                        {
                            identifier = ssid;
                        }
                        else {
                            identifier = e[command.Filter.IdentifierField][0];
                        }
                        
                        WriteTimeToDebugConsole.WriteTimeToConsole($@"Started processing objectGUID: [{identifier}] ObjectSid: [{guid}]");

                        // Deleted selects the Deletion action; every other entry is an Update.
                        var change = new ChangeEnvelope<T>()
                        {
                            ObjectIdentifier = new ObjectIdentifier(identifier, guid, sid, ssid),
                            ActionType = command.Deleted ? ChangeActionType.Deletion : ChangeActionType.Update,
                            Envelopes = GetChangeValueEnvelopes(command, e)
                        };

                        command.Result.Changes.Add(change);
                        // The bookmark list is shared by all parallel iterations, so each addition
                        // is made under its lock.
                        lock (bookmarks)
                        {
                            bookmarks.Add(new TemporaryBookmarks
                            {
                                Filter = command.Filter,
                                ChangeField = identifier
                            });
                        }
                    });

                    // Bookmarks are applied on the calling thread after the parallel loop, in the
                    // order the iterations added them, not the order of the entries.
                    if (bookmarks.Any())
                    {
                        WriteTimeToDebugConsole.WriteTimeToConsole($@"Adding [{bookmarks.Count()}] bookmarks");

                        foreach (var b in bookmarks)
                        {
                            command.Result.Bookmarks.AddOrUpdateBookmarks(b.Filter, b.ChangeField);
                        }
                    }

                    // The timing covers the identifier pass, the parallel pass and the bookmark
                    // writes.
                    timer.Stop();
                    WriteTimeToDebugConsole.WriteTimeToConsole($@"Took: [{timer.Elapsed}]");
                }
            }
            catch (COMException e)
            {
                // Only COMExceptions from connecting, searching or processing are handled here;
                // any other exception propagates to the caller.
                e.HandleAsDirectoryServicesException(command.Host);
            }

            // All work runs synchronously, so the returned task is already complete.
            return Task.CompletedTask;
        }

        private static int GetMaximumParallelism(UpdateOutboundResultCommand<T> command)
        {
            // A null at any level of the options path gives the default of 3.
            if (command == null || command.Query == null || command.Query.MonitorOptions == null || command.Query.MonitorOptions.Manage == null)
            {
                return 3;
            }

            // A configured value of 0 or -1 gives 3, while 8 gives 8.
            return command.Query.MonitorOptions.Manage.MaximumParallelism <= 0 ? 3 : command.Query.MonitorOptions.Manage.MaximumParallelism;
        }

        /// <summary>
        /// Builds one envelope per mapped field, keyed by field, and skips fields with no MappingType. A
        /// duplicate Field makes ToDictionary throw, and the retry executer runs the whole build
        /// again.
        /// </summary>
        private IDictionary<T, ChangeValueEnvelope> GetChangeValueEnvelopes(UpdateOutboundResultCommand<T> command, IDictionary<string, string[]> entry)
        {
            return RetryExecuter.Execute(() => command.MappingFields
                        .Where(m => m.MappingType != MappingType.NotSpecified)
                        .ToDictionary(
                            m => m.Field,
                            m => _mapper.Map<ChangeValueEnvelope>(new OutboundMappingContext<T>()
                            {
                                Entry = entry,
                                MappingField = m,
                                Filter = command.Filter,
                                Host = command.Host
                            })
                        ), "Error Creating Change Value Envelopes for Outbound Mapping");
        }


        /// <summary>
        /// Pairs a filter with an entry's identifier, so bookmarks can be gathered during the
        /// parallel pass and written after it.
        /// </summary>
        internal class TemporaryBookmarks
        {
            public Filter<T> Filter { get; set; }
            public string ChangeField { get; set; }

        }
    }
}
