// Stand-in for System.DirectoryServices.AccountManagement, whose package only throws off Windows: a
// principal context bound like a DirectoryEntry to its container, finding a user by DN and setting its
// password in the JSON directory of Store.cs, so a later bind with that password succeeds.
namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Domain = 1
    }

    [Flags]
    public enum ContextOptions
    {
        Negotiate = 1
    }

    public enum IdentityType
    {
        DistinguishedName = 3
    }

    public class PrincipalContext : IDisposable
    {
        internal readonly DirectoryEntry Container;

        public PrincipalContext(ContextType contextType, string name, string container) : this(contextType, name, container, ContextOptions.Negotiate, null, null)
        {
        }

        /// <summary>name: a host or the domain's DNS name; container: the DN searched, the domain root when empty.</summary>
        public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options, string userName, string password)
        {
            Container = new DirectoryEntry(string.IsNullOrEmpty(name) ? "LDAP://" + container : $"LDAP://{name}/{container}", userName, password);
        }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal : IDisposable
    {
        private readonly DirectoryEntry _entry;

        private UserPrincipal(DirectoryEntry entry) => _entry = entry;

        /// <summary>The user with that DN under the context's container, or null.</summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            var container = context.Container.Dn;
            var dn = Store.Norm(identityValue);
            return Store.Read(context.Container.Conn, d => d.Entries.ContainsKey(container)
                ? Store.IsUnder(dn, container) && d.Entries.TryGetValue(dn, out var a) && a["objectClass"].Contains("user", Store.Ci)
                : throw Store.NoSuchObject())
                ? new UserPrincipal(new DirectoryEntry(context.Container.Conn, dn))
                : null;
        }

        public void SetPassword(string newPassword)
        {
            Store.Write(_entry.Conn, d =>
            {
                var a = d.Entries.TryGetValue(_entry.Dn, out var x) ? x : throw Store.NoSuchObject();
                a["unicodePwd"] = [newPassword];
                Store.Stamp(d, a);
            });
        }

        public void Dispose()
        {
        }
    }
}
