/*
 * Holds a change whose field values each come wrapped with tail updates.
 */
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models.ChangeValues;

namespace MelveVia.ADSync.Api.Models
{
    [System.Serializable]
    public class ChangeEnvelope<T> : ChangeBase
        where T : System.Enum
    {
        public ChangeEnvelope()
        {
        }

        /// <summary>
        /// This property has no initializer, so it stays null until it is set.
        /// </summary>
        public IDictionary<T, ChangeValueEnvelope> Envelopes { get; set; }
    }
}
