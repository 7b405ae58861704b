/*
 * Result that holds two maps keyed by ChangeType: nested return values and per-object change
 * results. Both start null until they are set.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Api.Commands;
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Commands
{
    public class InboundChangeCommandResult : ICommandResult
    {
        /// <summary>
        /// The nesting goes ChangeType, then a string key, then a second string key that maps to an
        /// object array. For example, ReturnValues[type][a][b] yields an object[].
        /// </summary>
        IDictionary<ChangeType, IDictionary<string, IDictionary<string, object[]>>> returnValues;
        Dictionary<ChangeType, IEnumerable<ObjectChangeResult>> objectChangeResults;

        public InboundChangeCommandResult() { }

        public IDictionary<ChangeType,IDictionary<string,IDictionary<string,object[]>>> ReturnValues { get => returnValues; set => returnValues = value; }
        public Dictionary<ChangeType, IEnumerable<ObjectChangeResult>> ObjectChangeResults { get => objectChangeResults; set => objectChangeResults = value; }
    }
}
