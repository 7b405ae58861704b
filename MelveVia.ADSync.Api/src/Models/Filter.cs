using System;
using MelveVia.ADSync.Api.Models.Fields;

namespace MelveVia.ADSync.Api.Models
{
    [Serializable]
    public abstract class FilterBase : IChangedFilter
    {
        public int FilterId { get; set; }
        public string Name { get; set; }
        public string SeedBookmark { get; set; }
        public DomainDetails Domain { get; set; }
        public string SearchBase { get; set; }
        /// <summary>The attribute that holds an object's identifier.</summary>
        public string IdentifierField { get; set; }
        public bool AutoCreatePath { get; set; }
        /// <summary>The LDAP filter that selects the filter's objects.</summary>
        public string Filter { get; set; }
        /// <summary>An LDAP condition where {0} stands for the bookmark.</summary>
        public string ChangeCondition { get; set; }
        /// <summary>The attribute whose value is the bookmark.</summary>
        public string ChangeField { get; set; }
    }

    [Serializable]
    public class Filter<T> : FilterBase where T : Enum
    {
        public MappingFieldBase<T>[] Fields { get; set; } = Array.Empty<MappingFieldBase<T>>();
    }
}
