/*
 * Gives a ManageUser's DN under a primary domain, and resolves its name asynchronously.
 */
using System.Threading.Tasks;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IManageUserService
    {
        string GetUserDn(ManageUser user, string primaryDomain);

        ValueTask<string> GetNameAsync(ManageUser user);
    }
}
