/*
 * Turns a ManageAction on a user into a Change<UserField>. The action type comes from the action's
 * enum name, object identifiers are built for the current and previous user, and the change values
 * are filled by mapping the action into the change's Values dictionary. Identifiers combine the
 * user's Id, the DN and escaped name from the user service, the domain after the '@', the decoded
 * GoogleId and the OU path under the configured primary domain.
 */
using System;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class UserManageActionToChangeConverter :
        ITypeConverter<ManageAction, Api.Models.Change<UserField>>
    {
        private readonly IMapper _mapper;
        private readonly IManageOptionsService _manageOptionsService;
        private readonly IManageUserService _manageUserService;

        public UserManageActionToChangeConverter(IMapper mapper, IManageOptionsService manageOptionsService, IManageUserService manageUserService)
        {
            _mapper = mapper;
            _manageOptionsService = manageOptionsService;
            _manageUserService = manageUserService;
        }

        public Api.Models.Change<UserField> Convert(ManageAction source,
            Api.Models.Change<UserField>? destination, ResolutionContext context)
        {
            var userChange = destination ?? new Api.Models.Change<UserField>();

            // The first four characters of the action type's name are dropped and the remainder is
            // parsed as ChangeActionType; a name shorter than four characters throws.
            userChange.ActionType = source.Type.ToString()[4..].ToEnum<ChangeActionType>();
            userChange.ObjectIdentifier = GetIdentifier(source.User);
            // With no OldUser this stays null.
            userChange.OldObjectIdentifier = GetIdentifier(source.OldUser);

            _mapper.Map(source, userChange.Values);
            
            return userChange;
        }
        
        private ObjectIdentifier? GetIdentifier(ManageUser? user)
        {
            if (user == null)
            {
                return null;
            }

            var googleIdBytes = Array.Empty<byte>();
            if (user.GoogleId.IsNotNullOrEmpty())
            {
                // GoogleId must be valid Base64 or FromBase64String throws; a null or empty
                // GoogleId leaves an empty array.
                googleIdBytes = System.Convert.FromBase64String(user.GoogleId);
            }

            // The domain part is used only when the Id has exactly one '@'; otherwise an empty
            // string is passed.
            var emailSplit = user.Id.Split('@');
            
            return new
                (
                user.Id,
                _manageUserService.GetUserDn(user, _manageOptionsService.Value.PrimaryDomain),
                _manageUserService.GetNameAsync(user).GetValue().EscapeLdapName(),
                emailSplit.Length == 2 ? emailSplit.Last() : string.Empty,
                googleIdBytes,
                string.Empty,
                user.GetOuPathList(_manageOptionsService.Value.PrimaryDomain).ToArray()
                );
        }
    }
}
