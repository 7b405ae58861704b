/*
 * Sets a user's password through account management, after finding the user by distinguished name
 * within the given principal context.
 */
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.Versioning;

namespace MelveVia.Framework.DirectoryServices.Extensions
{
    public static class PrincipalContextExtensions
    {
        [SupportedOSPlatform("windows")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static void UpdateUnicodePasswordByDn(this PrincipalContext context, string dn, string password)
        {
            // A missing user raises ActiveDirectoryObjectNotFoundException naming the DN. The
            // found principal is disposed once the password has been set.
            using var up = UserPrincipal.FindByIdentity(context, IdentityType.DistinguishedName, dn)
                ?? throw new ActiveDirectoryObjectNotFoundException($"User not found: {dn}");
            up.SetPassword(password);
        }
    }
}
