/*
 * Serializable command, generic over an enum T, that carries change envelopes, host details, a
 * filter, mapping fields and the names of attributes to return. All of these are auto-properties
 * that start null.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.Framework.Api.Commands;
using System;

namespace MelveVia.ADSync.Api.Commands
{
    [Serializable]
    public class ProcessInboundChangesCommand<T> : ICommand
         where T : Enum
    {
        public ProcessInboundChangesCommand() { }

        public ChangeEnvelope<T>[] Changes { get; set; }

        public HostDetails Host { get; set; }

        public Filter<T> Filter { get; set; }

        public MappingFieldBase<T>[] MappingFields { get; set; }

        public string[] ReturnAttributes { get; set; }
    }
}
