/*
 * Result that holds returned attributes as a two-level string-keyed map of object arrays, along
 * with a list of per-object change results.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.Framework.Api.Commands;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Api.Commands
{
    [ExcludeFromCodeCoverage]
    public class ProcessInboundChangesCommandResult : ICommandResult
    {
        /// <summary>
        /// Its shape matches one ChangeType entry of InboundChangeCommandResult.ReturnValues. Both
        /// collections start empty rather than null, so callers can add to them directly, though
        /// the setters can still replace them with null.
        /// </summary>
        private IDictionary<string, IDictionary<string, object[]>> returnAttributes = new Dictionary<string, IDictionary<string, object[]>>();
        private List<ObjectChangeResult> objectChangeResults = new List<ObjectChangeResult>();
        public ProcessInboundChangesCommandResult() { }

        public IDictionary<string, IDictionary<string, object[]>> ReturnAttributes { get => returnAttributes; set => returnAttributes = value; }
        public List<ObjectChangeResult> ObjectChangeResults { get => objectChangeResults; set => objectChangeResults = value; }
    }
}
