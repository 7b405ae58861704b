/*
 * Builds a group Change from a ManageAction. The action type name decides the change kind, the
 * group identifier becomes the object identifier, and a nested mapping fills the change's Values
 * dictionary.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Factories;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class GroupManageActionToChangeConverter : ITypeConverter<ManageAction, Change<GroupField>>
    {
        private readonly IMapper _mapper;

        public GroupManageActionToChangeConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public Change<GroupField> Convert(ManageAction source, Change<GroupField> destination, ResolutionContext context)
        {
            var result = destination ?? new Change<GroupField>();
            // Drops the first five characters of the type name before ToEnum converts it, so
            // GroupMemberAdd becomes MemberAdd and GroupUpdate becomes Update.
            result.ActionType = source.Type.ToString()[5..].ToEnum<ChangeActionType>();
            result.ObjectIdentifier = ObjectIdentifierFactory.Create(source.GroupIdentifier);
            _mapper.Map(source, result.Values);
            return result;
        }
    }
}
