/*
 * Collects the output of a change query for an enum field type T: bookmark strings and identifier
 * lists, each keyed by an integer, along with the change envelopes produced and any tail updates.
 * Every member starts as an empty collection, so a caller can add to it without a null check. The
 * setters still accept any value, including null. ChangedIdentifiers holds growable List<string>
 * values, whereas ChangedQuery takes string arrays under the same key type.
 */
using System;
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Api.Queries;

namespace MelveVia.ADSync.Api.Queries
{
    public class ChangedQueryResult<T> : IQueryResult where T : Enum
    {
        private Dictionary<int, string> bookmarks = new Dictionary<int, string>();
        private IList<ChangeEnvelope<T>> changes = new List<ChangeEnvelope<T>>();
        private Dictionary<int, List<string>> changedIdentifiers = new Dictionary<int, List<string>>();
        private TailUpdate[] tailUpdates = Array.Empty<TailUpdate>();

        public ChangedQueryResult()
        {
        }

        public Dictionary<int, string> Bookmarks
        {
            get
            {
                return bookmarks;
            }

            set
            {
                bookmarks = value;
            }
        }

        public IList<ChangeEnvelope<T>> Changes
        {
            get
            {
                return changes;
            }

            set
            {
                changes = value;
            }
        }

        public Dictionary<int, List<string>> ChangedIdentifiers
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
