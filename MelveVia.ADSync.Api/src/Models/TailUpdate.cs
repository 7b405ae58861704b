using System;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    /// <summary>
    /// A value of a field that did not fit into one query; Value is the identifier to query again.
    /// </summary>
    [Serializable]
    public class TailUpdate
    {
        public TailUpdate()
        {
        }

        public TailUpdate(string source, string value, string clientField, ChangeType changeType)
        {
            Source = source;
            Value = value;
            ClientField = clientField;
            ChangeType = changeType;
        }

        public string Source { get; set; }
        public string Value { get; set; }
        public string ClientField { get; set; }
        public ChangeType ChangeType { get; set; }
    }
}
