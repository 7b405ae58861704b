// Stand-in for System.DirectoryServices searching (ADSI), whose package only throws off Windows: LDAP
// filters evaluated over the JSON directory of Store.cs, scopes Base/OneLevel/Subtree, sort by one
// attribute, binary values as byte[]. One server keeps no tombstones and gives no referrals, so Tombstone
// and ReferralChasing find nothing more; results are never cached, so CacheResults and Asynchronous change nothing.
using System.Collections;

namespace System.DirectoryServices
{
    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    public enum ReferralChasingOption
    {
        All = 96
    }

    public enum SortDirection
    {
        Ascending = 0,
        Descending = 1
    }

    public class SortOption
    {
        public SortOption()
        {
        }

        public SortOption(string propertyName, SortDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; set; }
        public SortDirection Direction { get; set; }
    }

    public class DirectorySearcher : IDisposable
    {
        private readonly DirectoryEntry _root;
        private readonly string _filter;
        private readonly string[] _propertiesToLoad;

        public DirectorySearcher(DirectoryEntry searchRoot, string filter, string[] propertiesToLoad)
        {
            _root = searchRoot;
            _filter = filter;
            _propertiesToLoad = propertiesToLoad;
        }

        public bool CacheResults { get; set; } = true;
        public SearchScope SearchScope { get; set; } = SearchScope.Subtree;
        public bool Tombstone { get; set; }
        public bool Asynchronous { get; set; }
        public ReferralChasingOption ReferralChasing { get; set; } = ReferralChasingOption.All;
        public SortOption Sort { get; set; } = new();

        /// <summary>0: one unpaged search, cut at the server's 1000-entry limit; above 0: every page.</summary>
        public int PageSize { get; set; }

        public SearchResult FindOne()
        {
            var all = FindAll();
            return all.Count > 0 ? all[0] : null;
        }

        public SearchResultCollection FindAll()
        {
            var match = LdapFilter.Parse(_filter);
            var @base = _root.Dn;
            var found = Store.Read(_root.Conn, d => d.Entries.ContainsKey(@base)
                ? d.Entries.Where(e => SearchScope switch
                {
                    SearchScope.Base => Store.Ci.Equals(e.Key, @base),
                    SearchScope.OneLevel => Store.Ci.Equals(Store.ParentDn(e.Key), @base),
                    _ => Store.IsUnder(e.Key, @base)
                } && match(e.Value)).ToList()
                : throw Store.NoSuchObject());
            if (Sort?.PropertyName != null)
            {
                string Key(KeyValuePair<string, Dictionary<string, List<string>>> e) => Store.First(e.Value, Sort.PropertyName);
                var missingLast = found.OrderBy(e => Key(e) == null);
                found = (Sort.Direction == SortDirection.Ascending ? missingLast.ThenBy(Key, Store.Ci) : missingLast.ThenByDescending(Key, Store.Ci)).ToList();
            }
            return new SearchResultCollection(found.Take(PageSize == 0 ? 1000 : int.MaxValue).Select(e =>
            {
                var values = Store.Load(e.Value);
                if (_propertiesToLoad is { Length: > 0 })
                    values = values.Where(p => _propertiesToLoad.Contains(p.Key, Store.Ci)).ToDictionary(p => p.Key, p => p.Value, Store.Ci);
                return new SearchResult(_root.Conn, e.Key, values);
            }).ToList());
        }

        public void Dispose()
        {
        }
    }

    public class SearchResult
    {
        private readonly Conn _conn;
        private readonly string _dn;

        internal SearchResult(Conn conn, string dn, Dictionary<string, List<object>> values)
        {
            _conn = conn;
            _dn = dn;
            Properties = new ResultPropertyCollection(values);
        }

        public string Path => _conn.Prefix + _dn;
        public ResultPropertyCollection Properties { get; }

        /// <summary>Bound as the search was; loads every attribute on first use.</summary>
        public DirectoryEntry GetDirectoryEntry() => new(_conn, _dn);
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> _results;

        internal SearchResultCollection(List<SearchResult> results) => _results = results;

        public int Count => _results.Count;
        public SearchResult this[int index] => _results[index];
        public IEnumerator GetEnumerator() => _results.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ResultPropertyCollection
    {
        private readonly Dictionary<string, List<object>> _values;

        internal ResultPropertyCollection(Dictionary<string, List<object>> values) => _values = values;

        /// <summary>An attribute not returned gives an empty collection.</summary>
        public ResultPropertyValueCollection this[string name] => new(_values.TryGetValue(name, out var v) ? v : []);
    }

    public class ResultPropertyValueCollection : IEnumerable
    {
        private readonly List<object> _values;

        internal ResultPropertyValueCollection(List<object> values) => _values = values;

        public int Count => _values.Count;
        public object this[int index] => _values[index];
        public IEnumerator GetEnumerator() => _values.GetEnumerator();
    }
}
