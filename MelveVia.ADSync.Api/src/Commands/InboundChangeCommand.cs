/*
 * Mutable command that bundles user and group changes with a source type, monitor options and the
 * names of attributes to return. Each value is a plain field behind a get/set property, with no
 * checks on assignment.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Api.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Api.Commands
{
    [ExcludeFromCodeCoverage]
    public class InboundChangeCommand : ICommand
    {
        /// <summary>
        /// Users starts as an empty list, so it is not null unless a caller sets it to null. Groups
        /// has no default and starts null.
        /// </summary>
        private IEnumerable<Change<UserField>> users = new List<Change<UserField>>();
        private Type source;
        private MonitorOptions monitorOptions;
        private string[] returnAttributes;
        private IEnumerable<Change<GroupField>> groups;

        public InboundChangeCommand() { }

        public IEnumerable<Change<UserField>> Users { get => users; set => users = value; }
        public Type Source { get => source; set => source = value; }
        public MonitorOptions MonitorOptions { get => monitorOptions; set => monitorOptions = value; }
        public string[] ReturnAttributes { get => returnAttributes; set => returnAttributes = value; }
        public IEnumerable<Change<GroupField>> Groups { get => groups; set => groups = value; }
    }
}
