/*
 * Holds one change to an object, keyed by enum fields, with a value for each changed field.
 */
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models.ChangeValues;

namespace MelveVia.ADSync.Api.Models
{
    public class Change<T> : ChangeBase
        where T : System.Enum
    {
        /// <summary>
        /// Starts as an empty dictionary, so Values is not null unless a caller assigns null.
        /// </summary>
        private IDictionary<T, ChangeValueBase> _values = new Dictionary<T, ChangeValueBase>();


        public Change()
        {
        }

        public IDictionary<T, ChangeValueBase> Values
        {
            get => _values;
            set => _values = value;
        }
    }
}
