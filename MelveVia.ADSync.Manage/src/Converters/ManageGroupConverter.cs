/*
 * Turns a list of group change envelopes into one result holding a flat list of groups and a flat
 * list of members. For each envelope, Convert builds a ManageGroup from the envelope's identifier
 * and the values from ExtractValues. It then appends the output of ExtractMembers to the shared
 * Members list, so members from every envelope pile up in one list and carry their group's name
 * and SID. The injected mapper turns raw SIDs into their string form for both groups and members.
 */
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Converters
{
    class ManageGroupConverter : ITypeConverter<List<ChangeEnvelope<GroupField>>, ManageGroupConversionResult>
    {
        private readonly IMapper _mapper;

        public ManageGroupConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public ManageGroupConversionResult Convert(List<ChangeEnvelope<GroupField>> envelopes, ManageGroupConversionResult destination,
            ResolutionContext context)
        {
            // When a destination is passed in, new groups and members are appended to the lists it
            // already holds.
            var result = destination ?? new ManageGroupConversionResult();

            // A null envelopes list throws here; an empty list returns the result unchanged.
            foreach (var envelope in envelopes)
            {
                var group = new ManageGroup
                {
                    DistinguishedName = envelope.ObjectIdentifier.DistinguishedName,
                    ObjectSid = _mapper.Map<ObjectSidString>(envelope.ObjectIdentifier.ObjectSid).Value,
                    Values = ExtractValues(envelope)
                };

                result.Groups.Add(group);
                // Each member takes its group name and SID from the lookup value, not from this
                // envelope's identifier.
                result.Members.AddRange(ExtractMembers(envelope));
            }

            return result;
        }

        /// <summary>
        /// Members come only from a MemberName entry whose value is a MemberLookupChangeValue; any
        /// other shape yields an empty list.
        /// </summary>
        private IEnumerable<ManageMember> ExtractMembers(ChangeEnvelope<GroupField> envelope)
        {
            var members = new List<ManageMember>();
            if (envelope.Envelopes.TryGetValue(GroupField.MemberName, out var changeValueEnvelope) &&
                changeValueEnvelope.ChangeValue is MemberLookupChangeValue lookupChangeValue)
            {
                foreach (var item in lookupChangeValue.Items)
                {
                    // Every value of an item becomes one pair named after MemberName, so an item
                    // with three values yields three pairs that share the same Name.
                    members.Add(new ManageMember
                    {
                        GroupDistinguishedName = lookupChangeValue.GroupDistinguishedName,
                        GroupObjectSid = lookupChangeValue.GroupObjectSid,
                        MemberDistinguishedName = item.DistinguishedName,
                        ObjectClass = item.ObjectClass,
                        EmailAddress = item.EmailAddress,
                        UserPrincipleName = item.UserPrincipleName,
                        MemberObjectSid = _mapper.Map<ObjectSidString>(item.ObjectSid).Value,
                        Values = item.Values.Select(x => new ManageEncryptedNameValuePair { Name = GroupField.MemberName.ToString(), Value = x }).ToList()
                    });
                }
            }

            return members;
        }

        static List<ManageEncryptedNameValuePair> ExtractValues(ChangeEnvelope<GroupField> envelope)
        {
            var values = new List<ManageEncryptedNameValuePair>();

            foreach (var (field, changeValueEnvelope) in envelope.Envelopes)
            {
                // Only entries holding a LookupChangeValue<GroupField> add anything; entries of
                // any other shape are skipped.
                if (changeValueEnvelope.ChangeValue is LookupChangeValue<GroupField> lookupChangeValue)
                {
                    // Each value becomes its own pair named after its field, so a field with two
                    // values gives two pairs with the same Name.
                    values.AddRange(lookupChangeValue.Values.Select(x =>
                        new ManageEncryptedNameValuePair { Name = field.ToString(), Value = x }));
                }
            }

            return values;
        }
    }
}
