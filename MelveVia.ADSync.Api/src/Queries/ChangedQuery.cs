/*
 * Carries the inputs of a change query as an IQuery: lower-bound strings and identifier arrays,
 * each keyed by an integer, plus monitor options, the domains to read and tail updates. Every
 * property is a plain get/set over a private field, so any collection assigned to it is held by
 * reference and shared with the caller that set it. Only TailUpdates starts non-null, as an empty
 * array. LowerBounds, ChangedIdentifiers, MonitorOptions and Domains stay null until set, so
 * readers must check them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Api.Queries;
using Destructurama.Attributed;

namespace MelveVia.ADSync.Api.Queries
{
    [ExcludeFromCodeCoverage] //Untestable (no properly usable ScopedFacade mock)
    public class ChangedQuery : IQuery
    {
        /// <summary>
        /// Uses the same integer key type as ChangedIdentifiers and as the Bookmarks of
        /// ChangedQueryResult.
        /// </summary>
        private Dictionary<int, string> lowerBounds;
        private Dictionary<int, string[]> changedIdentifiers;
        private MonitorOptions monitorOptions;
        private DomainDetails[] domains;
        /// <summary>
        /// Defaults to an empty array so that reading TailUpdates on a fresh query yields no
        /// entries rather than null.
        /// </summary>
        private TailUpdate[] tailUpdates = Array.Empty<TailUpdate>();

        public ChangedQuery()
        {
        }

        public Dictionary<int, string> LowerBounds
        {
            get
            {
                return lowerBounds;
            }

            set
            {
                lowerBounds = value;
            }
        }

        public Dictionary<int, string[]> ChangedIdentifiers
        {
            get
            {
                return changedIdentifiers;
            }

            set
            {
                changedIdentifiers = value;
            }
        }

        public MonitorOptions MonitorOptions
        {
            get
            {
                return monitorOptions;
            }

            set
            {
                monitorOptions = value;
            }
        }

        public DomainDetails[] Domains
        {
            get
            {
                return domains;
            }

            set
            {
                domains = value;
            }
        }

        public TailUpdate[] TailUpdates
        {
            get
            {
                return tailUpdates;
            }

            set
            {
                tailUpdates = value;
            }
        }
    }
}
