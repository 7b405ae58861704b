// Stand-in for System.DirectoryServices (ADSI), whose package only throws off Windows: DirectoryEntry and
// its property cache over the JSON directory of Store.cs, with only the members the code calls.
// Binding is lazy, as in ADSI: a foreign host or a wrong password surfaces on first use as a COMException.
// Staged edits reach the file on CommitChanges and RefreshCache drops them; Rename, MoveTo and
// Children.Remove act at once.
using System.Collections;

namespace System.DirectoryServices
{
    [Flags]
    public enum AuthenticationTypes
    {
        Secure = 1,
        SecureSocketsLayer = 2,
        FastBind = 32
    }

    public class DirectoryEntry : IDisposable
    {
        internal readonly Conn Conn;
        internal readonly HashSet<string> Dirty = new(Store.Ci);
        private string _dn; // "" until bound: the default naming context
        private string _path; // the path as given, until the entry moves
        private bool _new;
        private Dictionary<string, List<object>> _cache;

        public DirectoryEntry() : this("")
        {
        }

        public DirectoryEntry(string path) : this(path, null, null)
        {
        }

        /// <summary>Paths: LDAP://host[:port][/base], LDAP://base (serverless), LDAP://RootDSE.</summary>
        public DirectoryEntry(string path, string username, string password)
        {
            var p = path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? path[7..] : path;
            var slash = p.IndexOf('/');
            var server = slash >= 0 ? p[..slash] : p.Contains('=') || Store.Ci.Equals(p, "RootDSE") || p == "" ? null : p;
            Conn = new Conn(server, username, password);
            _dn = slash >= 0 ? Store.Norm(p[(slash + 1)..]) : server == null ? Store.Norm(p) : "";
            _path = path;
        }

        internal DirectoryEntry(Conn conn, string dn, string newClass = null)
        {
            Conn = conn;
            _dn = dn;
            if (newClass == null) return;
            _new = true;
            _cache = new(Store.Ci) { ["objectClass"] = [newClass] };
            Dirty.Add("objectClass");
        }

        public AuthenticationTypes AuthenticationType { get; set; } = AuthenticationTypes.Secure;
        public bool UsePropertyCache { get; set; } = true;
        public string Path => _path ?? Conn.Prefix + Dn;
        public string Name => Store.SplitDn(Dn).FirstOrDefault() ?? "";
        public DirectoryEntry Parent => new(Conn, Store.ParentDn(Dn));
        public DirectoryEntries Children => new(this);
        public PropertyCollection Properties => new(this);

        internal string Dn => _dn == "" ? _dn = Store.Read(Conn, d => d.Root) : _dn;

        internal Dictionary<string, List<object>> Cache => _cache ??= Store.Read(Conn, d =>
            Store.Ci.Equals(Dn, "RootDSE")
                ? new(Store.Ci) { ["defaultNamingContext"] = [d.Root], ["rootDomainNamingContext"] = [d.Root] }
                : d.Entries.TryGetValue(Dn, out var a) ? Store.Load(a) : throw Store.NoSuchObject());

        public void CommitChanges()
        {
            if (_new)
            {
                Store.Write(Conn, d => Store.Create(d, Dn, _cache));
            }
            else if (Dirty.Count > 0)
            {
                Store.Write(Conn, d =>
                {
                    var a = d.Entries.TryGetValue(Dn, out var x) ? x : throw Store.NoSuchObject();
                    foreach (var name in Dirty)
                    {
                        if (_cache[name].Count == 0) a.Remove(name);
                        else a[name] = _cache[name].Select(Store.Encode).ToList();
                    }
                    Store.Stamp(d, a);
                });
            }
            _new = false;
            Dirty.Clear();
            _cache = null;
        }

        public void RefreshCache()
        {
            Dirty.Clear();
            _cache = null;
            _ = Cache;
        }

        public void Rename(string newName)
        {
            if (Store.SplitDn(newName).Count != 1) throw new Runtime.InteropServices.COMException("An invalid dn syntax has been specified.");
            MoveTo(Store.Norm(newName) + "," + Store.ParentDn(Dn));
        }

        public void MoveTo(DirectoryEntry newParent) => MoveTo(Name + "," + newParent.Dn);

        private void MoveTo(string dn)
        {
            Store.Write(Conn, d => Store.Move(d, Dn, dn));
            _dn = dn;
            _path = null;
            if (Dirty.Count == 0) _cache = null;
        }

        public void Dispose()
        {
            _cache = null;
        }
    }

    public class DirectoryEntries
    {
        private readonly DirectoryEntry _parent;

        internal DirectoryEntries(DirectoryEntry parent) => _parent = parent;

        /// <summary>The child exists once committed.</summary>
        public DirectoryEntry Add(string name, string schemaClassName) => new(_parent.Conn, Store.Norm(name) + "," + _parent.Dn, schemaClassName);

        public void Remove(DirectoryEntry entry) => Store.Write(_parent.Conn, d => Store.Delete(d, entry.Dn));
    }

    public class PropertyCollection
    {
        private readonly DirectoryEntry _entry;

        internal PropertyCollection(DirectoryEntry entry) => _entry = entry;

        /// <summary>Never null: an absent attribute gives an empty collection.</summary>
        public PropertyValueCollection this[string propertyName] => new(_entry, propertyName);

        public bool Contains(string propertyName) => _entry.Cache.TryGetValue(propertyName, out var v) && v.Count > 0;

        public ICollection PropertyNames => _entry.Cache.Where(p => p.Value.Count > 0).Select(p => p.Key).ToList();
    }

    public class PropertyValueCollection : IEnumerable
    {
        private readonly DirectoryEntry _entry;
        private readonly string _name;

        internal PropertyValueCollection(DirectoryEntry entry, string name)
        {
            _entry = entry;
            _name = name;
        }

        private List<object> Values => _entry.Cache.TryGetValue(_name, out var v) ? v : _entry.Cache[_name] = [];

        public int Count => Values.Count;

        public object this[int index]
        {
            get => Values[index];
            set { Values[index] = value; Changed(); }
        }

        public int Add(object value)
        {
            Values.Add(value);
            Changed();
            return Values.Count - 1;
        }

        public bool Contains(object value) => Values.Contains(value);

        public void Remove(object value)
        {
            Values.Remove(value);
            Changed();
        }

        public void Clear()
        {
            Values.Clear();
            Changed();
        }

        public IEnumerator GetEnumerator() => Values.GetEnumerator();

        private void Changed()
        {
            _entry.Dirty.Add(_name);
            if (!_entry.UsePropertyCache) _entry.CommitChanges();
        }
    }
}
