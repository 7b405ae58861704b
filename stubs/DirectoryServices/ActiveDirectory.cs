// Stand-in for System.DirectoryServices.ActiveDirectory, whose package only throws off Windows: the
// directory context and the schema calls the code makes. The JSON directory of Store.cs holds no schema
// partition, so the schema is read from the entries themselves: a class exists when some entry has it,
// and its properties are the attributes its entries hold; no auxiliary classes are recorded.
using System.Collections.ObjectModel;

namespace System.DirectoryServices.ActiveDirectory
{
    public enum DirectoryContextType
    {
        Forest = 1,
        DirectoryServer = 2
    }

    public class DirectoryContext
    {
        internal readonly Conn Conn;

        public DirectoryContext(DirectoryContextType contextType) : this(contextType, null, null, null)
        {
        }

        public DirectoryContext(DirectoryContextType contextType, string username, string password) : this(contextType, null, username, password)
        {
        }

        /// <summary>name: "host[:port]" for a server, the forest's DNS name (or none) for a forest.</summary>
        public DirectoryContext(DirectoryContextType contextType, string name, string username, string password)
        {
            Conn = new Conn(name, username, password);
        }
    }

    public class ActiveDirectorySchema : IDisposable
    {
        private readonly List<Dictionary<string, List<string>>> _entries;

        private ActiveDirectorySchema(List<Dictionary<string, List<string>>> entries) => _entries = entries;

        public static ActiveDirectorySchema GetSchema(DirectoryContext context) => new(Store.Read(context.Conn, d => d.Entries.Values.ToList()));

        public ReadOnlyCollection<ActiveDirectorySchemaProperty> FindAllProperties() => Properties(_entries);

        public ActiveDirectorySchemaClass FindClass(string ldapDisplayName)
        {
            var of = _entries.Where(a => a.TryGetValue("objectClass", out var c) && c.Contains(ldapDisplayName, Store.Ci)).ToList();
            return of.Count > 0
                ? new ActiveDirectorySchemaClass(Properties(of))
                : throw new ActiveDirectoryObjectNotFoundException($"The schema class {ldapDisplayName} was not found.");
        }

        internal static ReadOnlyCollection<ActiveDirectorySchemaProperty> Properties(IEnumerable<Dictionary<string, List<string>>> entries) =>
            entries.SelectMany(a => a.Keys).Distinct(Store.Ci).Select(n => new ActiveDirectorySchemaProperty(n)).ToList().AsReadOnly();

        public void Dispose()
        {
        }
    }

    public class ActiveDirectorySchemaClass
    {
        private readonly ReadOnlyCollection<ActiveDirectorySchemaProperty> _properties;

        internal ActiveDirectorySchemaClass(ReadOnlyCollection<ActiveDirectorySchemaProperty> properties) => _properties = properties;

        public ReadOnlyCollection<ActiveDirectorySchemaClass> AuxiliaryClasses { get; } = new([]);

        public ReadOnlyCollection<ActiveDirectorySchemaProperty> GetAllProperties() => _properties;
    }

    public class ActiveDirectorySchemaProperty
    {
        internal ActiveDirectorySchemaProperty(string name) => Name = name;

        public string Name { get; }
    }

    public class ActiveDirectoryObjectNotFoundException : Exception
    {
        public ActiveDirectoryObjectNotFoundException(string message) : base(message)
        {
        }
    }
}
