/*
 * Reports what happened to one object in a change: the action, its identifier and old identifier,
 * a status and any exception.
 */
using System;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    public class ObjectChangeResult
    {
        public ChangeActionType ActionType { get; set; }
        public ObjectIdentifier Identifier { get; set; }
        public ObjectIdentifier OldIdentifier { get; set; }
        public ObjectChangeStatus Status { get; set; }
        public Exception Exception { get; set; }
    }
}
