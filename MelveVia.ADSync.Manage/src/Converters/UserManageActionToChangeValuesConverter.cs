/*
 * Builds the field-keyed change values for a user action: a password entry only when the user has
 * any passwords, and in every case a Velocity entry holding the user mapped to Velocity variables
 * together with the action type. The action type is derived as in
 * UserManageActionToChangeConverter, by dropping the first four characters of the type's name.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class UserManageActionToChangeValuesConverter : ITypeConverter<ManageAction, IDictionary<UserField, ChangeValueBase>>
    {
        private readonly IMapper _mapper;

        public UserManageActionToChangeValuesConverter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public IDictionary<UserField, ChangeValueBase> Convert(ManageAction source,
            IDictionary<UserField, ChangeValueBase>? destination, ResolutionContext context)
        {
            var changeValues = destination ?? new Dictionary<UserField, ChangeValueBase>();

            // Reads source.User directly, so the action must carry a user.
            if (source.User.Passwords.Any())
            {
                var password = _mapper.Map<Password>(source);
                // Dictionary Add throws if a supplied destination already holds this field; the
                // same applies to Velocity below.
                changeValues.Add(UserField.Password, new PasswordChangeValue(password));
            }

            var velocityItems = _mapper.Map<List<VelocityItem>>(source.User).ToArray();
            changeValues.Add(UserField.Velocity, new VelocityChangeValue(velocityItems, source.Type.ToString()[4..].ToEnum<ChangeActionType>()));

            return changeValues;
        }
    }
}
