/*
 * Carries the inputs for a command that updates an outbound result: the changed-items query and
 * its result, the domain and host details, a filter, a deleted flag and the mapping fields. It
 * holds data only and runs no logic of its own. The type parameter T is an enum that the result,
 * filter and mapping fields share, so all three must use the same enum. The constructor sets
 * nothing, so a caller fills each property through its setter before passing the command on.
 */
using System.Diagnostics.CodeAnalysis;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Queries;
using MelveVia.Framework.Api.Commands;

namespace MelveVia.ADSync.Api.Commands
{
    [ExcludeFromCodeCoverage]
    public class UpdateOutboundResultCommand<T> : ICommand
        where T : System.Enum
    {
        /// <summary>
        /// Every backing field starts as null, and _deleted starts as false, until a setter assigns
        /// it.
        /// </summary>
        private ChangedQuery _query;
        private ChangedQueryResult<T> _result;
        private DomainDetails _domain;
        private Filter<T> _filter;
        private bool _deleted;
        private HostDetails _host;
        private MappingFieldBase<T>[] _mappingFields;

        public UpdateOutboundResultCommand()
        {
        }

        public ChangedQuery Query
        {
            get => _query;
            set => _query = value;
        }

        public ChangedQueryResult<T> Result
        {
            get => _result;
            set => _result = value;
        }

        public DomainDetails Domain
        {
            get => _domain;
            set => _domain = value;
        }

        public Filter<T> Filter
        {
            get => _filter;
            set => _filter = value;
        }

        public bool Deleted
        {
            get => _deleted;
            set => _deleted = value;
        }

        public HostDetails Host
        {
            get => _host;
            set => _host = value;
        }

        /// <summary>
        /// The setter stores the caller's array reference as given.
        /// </summary>
        public MappingFieldBase<T>[] MappingFields
        {
            get => _mappingFields;
            set => _mappingFields = value;
        }
    }
}
