/*
 * Pairs one change value with the list of tail updates attached to it.
 */
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Models.ChangeValues
{
    [System.Serializable]
    public class ChangeValueEnvelope
    {
        public ChangeValueEnvelope(ChangeValueBase changeValue, List<TailUpdate> tailUpdates = null)
        {
            ChangeValue = changeValue;
            // A null argument is replaced with a new empty list, so TailUpdates is not null right
            // after construction.
            TailUpdates = tailUpdates ?? new List<TailUpdate>();
        }

        public ChangeValueBase ChangeValue { get; set; }

        public List<TailUpdate> TailUpdates { get; set; }
    }
}
