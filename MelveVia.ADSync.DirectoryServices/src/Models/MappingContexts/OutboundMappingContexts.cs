/*
 * Input bundles for the outbound converters, each pairing one search entry with the mapping field
 * and filter that read it. All three map to a ChangeValueEnvelope.
 */
using System;
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;

namespace MelveVia.ADSync.DirectoryServices.Models.MappingContexts
{
    /// <summary>One search result (attribute to values) and the mapping field that reads it.</summary>
    public class OutboundMappingContext<T> where T : Enum
    {
        public IDictionary<string, string[]> Entry { get; set; }
        public MappingFieldBase<T> MappingField { get; set; }
        public Filter<T> Filter { get; set; }
        public HostDetails Host { get; set; }
    }

    public class OutboundLookupMappingContext<T> where T : Enum
    {
        public IDictionary<string, string[]> Entry { get; set; }
        public LookupMappingField<T> MappingField { get; set; }
        public Filter<T> Filter { get; set; }
        public HostDetails Host { get; set; }
    }

    public class OutboundMemberLookupMappingContext
    {
        public IDictionary<string, string[]> Entry { get; set; }
        public MemberLookupMappingField MappingField { get; set; }
        public FilterBase Filter { get; set; }
        /// <summary>
        /// Carried alongside Entry; these match the GroupDistinguishedName and GroupObjectSid that
        /// MemberLookupChangeValue stores.
        /// </summary>
        public string GroupDistinguishedName { get; set; }
        public string GroupObjectSid { get; set; }
        public string ObjectClass { get; set; }
    }
}
