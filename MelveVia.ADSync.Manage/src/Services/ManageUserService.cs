using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Extensions;
using MelveVia.Framework.Templating.Api.Queries;

namespace MelveVia.ADSync.Manage.Services
{
    /// <summary>
    /// Names and places a user from the options' cn and dn templates.
    /// </summary>
    internal class ManageUserService : IManageUserService
    {
        private readonly IManageOptionsService _manageOptionsService;
        private readonly ITemplateQueryHandler _templateQueryHandler;
        private readonly IMapper _mapper;

        public ManageUserService(IManageOptionsService manageOptionsService, ITemplateQueryHandler templateQueryHandler, IMapper mapper)
        {
            _manageOptionsService = manageOptionsService;
            _templateQueryHandler = templateQueryHandler;
            _mapper = mapper;
        }

        /// <summary>
        /// The cn template evaluated for the user, else the user's full name.
        /// </summary>
        public async ValueTask<string> GetNameAsync(ManageUser user)
        {
            var cn = _manageOptionsService.Value.Ldap.Cn;
            return cn.IsNullOrEmpty() ? user.Name.FullName : await EvaluateAsync(cn, user);
        }

        /// <summary>
        /// CN=name under the container that the dn template for the user's ou gives, else under
        /// the user's OU path below ldapRootDn: ou "Staff" gives CN=Jane Doe,OU=Staff,DC=example,DC=test.
        /// </summary>
        public string GetUserDn(ManageUser user, string primaryDomain)
        {
            var ldap = _manageOptionsService.Value.Ldap;
            var container = ldap.DnTemplates.TryGetFirst(d => d.Ou == user.Ou, out var dn)
                ? "," + EvaluateAsync(dn.Template, user).GetValue()
                : user.GetOuPath(primaryDomain, "," + ldap.LdapRootDn);
            return $"CN={GetNameAsync(user).GetValue().EscapeLdapName()}{container}";
        }

        /// <summary>
        /// The user's template variables are named as for the attribute templates
        /// (VelocityItem.ToTemplateName: $FullName for @FullName).
        /// </summary>
        private async ValueTask<string> EvaluateAsync(string template, ManageUser user)
        {
            var objects = new Dictionary<string, object>();
            foreach (var item in _mapper.Map<List<VelocityItem>>(user))
            {
                objects.TryAdd(VelocityItem.ToTemplateName(item.Key), item.Value);
            }

            var result = await _templateQueryHandler.ExecuteAsync(new TemplateQuery { Template = template, InjectedObjects = objects });
            return result.Value.Trim();
        }
    }
}
