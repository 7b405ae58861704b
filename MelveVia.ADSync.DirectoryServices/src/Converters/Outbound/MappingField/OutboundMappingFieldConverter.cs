/*
 * Sends an outbound mapping context on to a more specific AutoMapper conversion, chosen by the
 * runtime type of its mapping field. A lookup field is wrapped in a lookup context that keeps the
 * same entry, filter and host. A member lookup field is wrapped in a member lookup context that
 * also takes the group's distinguished name, object SID and first object class from the entry. Any
 * other field type gives an envelope holding the zero value of TField. The mapper must hold
 * mappings for both wrapper context types, or the nested Map calls fail.
 */
using System;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;

namespace MelveVia.ADSync.DirectoryServices.Converters.Outbound.MappingField
{
    public class OutboundMappingFieldConverter<TField> : ITypeConverter<OutboundMappingContext<TField>, ChangeValueEnvelope>
        where TField : Enum
    {
        /// <summary>
        /// Used to run the nested conversions, so the specific converters are found through the
        /// same mapper configuration.
        /// </summary>
        private readonly IMapper _mapper;

        public OutboundMappingFieldConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public ChangeValueEnvelope Convert(OutboundMappingContext<TField> source, ChangeValueEnvelope destination, ResolutionContext context)
        {
            switch (source.MappingField)
            {
                case LookupMappingField<TField> f:
                    return _mapper.Map<ChangeValueEnvelope>(new OutboundLookupMappingContext<TField>
                    {
                        MappingField = f,
                        Entry = source.Entry,
                        Filter = source.Filter,
                        Host = source.Host
                    });

                case MemberLookupMappingField f:
                    // The group entry must have at least one distinguishedName value, or First
                    // throws. Each objectSid string is parsed as one decimal byte before
                    // conversion to the SID string form. A missing objectClass attribute gives an
                    // empty string.
                    return _mapper.Map<ChangeValueEnvelope>(new OutboundMemberLookupMappingContext
                    {
                        Filter = source.Filter,
                        Entry = source.Entry,
                        GroupDistinguishedName = source.Entry["distinguishedName"].First(),
                        GroupObjectSid = _mapper.Map<ObjectSidString>(source.Entry["objectSid"].Select(byte.Parse).ToArray()).Value,
                        ObjectClass = source.Entry["objectClass"] != null ? source.Entry["objectClass"].First() : string.Empty,
                        MappingField = f
                    });

                default:
                    // default on an enum is its zero value, so unmatched field types all produce
                    // the same placeholder value.
                    return new ChangeValueEnvelope(new GenericChangeValue<TField>(default));
            }
        }
    }
}
