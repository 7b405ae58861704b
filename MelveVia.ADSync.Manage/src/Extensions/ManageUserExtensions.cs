/*
 * Derives login, domain and OU views of a ManageUser from its Id and its Ou, which these methods
 * read as URL-encoded segments joined by '-', from top to bottom. An Ou equal to the primary
 * domain counts as no OU in the list and path methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Extensions
{
    internal static class ManageUserExtensions
    {
        public static string GetUserLogin(this ManageUser manageUser, int maxLength = -1)
        {
            var username = manageUser.Id;
            var userAtIndex = username.IndexOf('@');
            var userLogin = userAtIndex != -1 ? username[..userAtIndex] : username;
            return maxLength > 0 && userLogin.Length > maxLength ? userLogin[..maxLength] : userLogin;
        }
        
        public static string GetDomainFromId(this ManageUser manageUser)
        {
            var atIndex = manageUser.Id.IndexOf('@');
            return atIndex == -1 ? manageUser.Id : manageUser.Id[(atIndex + 1)..];
        }
        
        public static List<string> GetOuPathList(this ManageUser manageUser, string primaryDomain)
        {
            var parents = new List<string>();
            if (primaryDomain.Equals(manageUser.Ou))
            {
                return parents;
            }

            var splits = manageUser.Ou.Split('-');
            // Collecting backwards and then reversing keeps the original order: Ou
            // "Sales-East%20Coast" gives ["Sales", "East Coast"]. UrlDecode also turns '+' into a
            // space.
            for (var i = splits.Length-1; i >= 0; i--)
            {
                parents.Add(HttpUtility.UrlDecode(splits[i]));
            }
            parents.Reverse();
            return parents;
        }
        
        public static string? GetUserParentOuPart(this ManageUser manageUser)
        {
            if (manageUser.Ou.IsNullOrEmpty())
            {
                return null;
            }

            var lastDashIndex = manageUser.Ou.LastIndexOf('-');
            var lastOuPart = lastDashIndex == -1 ? manageUser.Ou : manageUser.Ou[(lastDashIndex + 1)..];
            // For the same Ou this returns "East Coast"; a null or empty Ou gives null.
            return HttpUtility.UrlDecode(lastOuPart);
        }

        public static string GetOuSlashPath(this ManageUser manageUser, string primaryDomain)
        {
            var ouList = manageUser.GetOuPathList(primaryDomain);

            var ouBuilder = new StringBuilder();

            // No OU gives the root "/"; otherwise each segment is prefixed with a slash, giving
            // "/Sales/East Coast".
            if (!ouList.Any())
            {
                ouBuilder.Append('/');
                return ouBuilder.ToString();
            }
            
            foreach (var ou in ouList)
            {
                ouBuilder.Append('/');
                ouBuilder.Append(ou);
            }

            return ouBuilder.ToString();
        }

        public static string GetOuPath(this ManageUser manageUser, string primaryDomain, string value)
        {
            var ouBuilder = new StringBuilder();

            if (!manageUser.Ou.IsNullOrEmpty() && !primaryDomain.Equals(manageUser.Ou))
            {
                var splits = manageUser.Ou.Split('-');
                for (var i = splits.Length - 1; i >= 0; i--)
                {
                    // Segments are written deepest first with LDAP escaping, so
                    // "Sales-East%20Coast" yields ",OU=East Coast,OU=Sales", and value is then
                    // appended verbatim after them.
                    ouBuilder.Append($",OU={HttpUtility.UrlDecode(splits[i]).EscapeLdapName()}");
                }
            }
            ouBuilder.Append(value);
            return ouBuilder.ToString();
        }
    }
}
