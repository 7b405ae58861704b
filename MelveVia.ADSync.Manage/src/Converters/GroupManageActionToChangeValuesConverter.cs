/*
 * Fills the field-value dictionary of a group change from a ManageAction. Each action type
 * contributes at most one entry: an update adds the mapped velocity items, and a member add or
 * remove adds the member identifier under its own field.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Factories;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Values;
using System.Collections.Generic;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class GroupManageActionToChangeValuesConverter : ITypeConverter<ManageAction, IDictionary<GroupField, Api.Models.ChangeValues.ChangeValueBase>>
    {
        private readonly IMapper _mapper;

        public GroupManageActionToChangeValuesConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public IDictionary<GroupField, Api.Models.ChangeValues.ChangeValueBase> Convert(ManageAction source, IDictionary<GroupField, Api.Models.ChangeValues.ChangeValueBase> destination, ResolutionContext context)
        {
            // A destination supplied by AutoMapper is filled in place. IDictionary.Add throws if
            // it already holds one of the fields added below.
            var values = destination ?? new Dictionary<GroupField, Api.Models.ChangeValues.ChangeValueBase>();

            // Only GroupUpdate maps its GroupUpdate data into VelocityItems, and every other type
            // leaves the Velocity field absent.
            if (source.Type == ManageActionType.GroupUpdate)
            {
                values.Add(GroupField.Velocity, new VelocityChangeValue(_mapper.Map<List<VelocityItem>>(source.GroupUpdate).ToArray()));
            }

            // A member action without a MemberIdentifier adds nothing and does not fail, so the
            // dictionary has no member entry.
            if(source.MemberIdentifier is not null && source.Type == ManageActionType.GroupMemberAdd)
            {
                values.Add(GroupField.MemberAdd, new MemberChangeValue(ObjectIdentifierFactory.Create(source.MemberIdentifier))) ;
            }

            if (source.MemberIdentifier is not null && source.Type == ManageActionType.GroupMemberRemove)
            {
                values.Add(GroupField.MemberRemove, new MemberChangeValue(ObjectIdentifierFactory.Create(source.MemberIdentifier)));
            }

            return values;
        }
    }
}
