/*
 * Builds an LDAP filter string step by step and runs it against a directory connection. The
 * constructor opens an outer parenthesis that ToString closes, so every fragment from the
 * operator, comparison and Raw methods sits inside one enclosing group. Not and Group return a
 * disposable that appends the matching ')' when disposed, so nesting follows using blocks.
 * SetConnection must be called before any Execute method. Each Execute method renders the filter
 * through ToString and passes it to a DirectorySearcher configured by CreateSearcher.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using MelveVia.Framework.Actions;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Api.Exceptions;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.DirectoryServices.Proxies;
using MelveVia.Framework.Extensions;

namespace MelveVia.Framework.DirectoryServices.Builders
{
    [SupportedOSPlatform("windows")]
    internal class LdapQueryBuilder : ILdapQueryBuilder
    {
        /// <summary>
        /// Connection the searchers are bound to. It stays null until SetConnection is called, and
        /// the Execute methods throw while it is null.
        /// </summary>
        private DirectoryEntry DirectoryEntry { get; set; }
        /// <summary>
        /// Accumulated filter text. It always starts with the '(' added by the constructor or by
        /// Clear; the matching ')' is added only in ToString and is never stored here.
        /// </summary>
        private StringBuilder Query { get; set; } = new StringBuilder();


        public LdapQueryBuilder()
        {
            Query.Append('(');
        }

        /// <summary>
        /// Opens a negation group '(!' whose ')' is written when the returned object is disposed,
        /// so the negated clause must be appended before disposal.
        /// </summary>
        public IDisposable Not()
        {
            Query.Append("(!");
            return new OnDisposeAction(CloseGroup);
        }

        /// <summary>
        /// Writes only the prefix operator; its operands are the clauses appended after it. For
        /// example, And() followed by Equal("a","1") and Equal("b","2") renders as
        /// (&amp;(a=1)(b=2)).
        /// </summary>
        public void And()
        {
            Query.Append('&');
        }

        public void Or()
        {
            Query.Append('|');
        }

        public IDisposable Group()
        {
            Query.Append('(');
            return new OnDisposeAction(CloseGroup);
        }

        public void Equal(string attribute, string value)
        {
            // A lone "*" is kept unescaped so it acts as a presence test, as in (mail=*). Any
            // other value is escaped, so "a*b" becomes (cn=a\2ab).
            Query.Append("(" + attribute + "=" + (value == "*" ? value : EscapeFilterValue(value)) + ")");
        }
        public void LessThanOrEqualTo(string attribute, string value)
        {
            Query.Append("(" + attribute + "<=" + EscapeFilterValue(value) + ")");
        }
        public void GreaterThanOrEqualTo(string attribute, string value)
        {
            Query.Append("(" + attribute + ">=" + EscapeFilterValue(value) + ")");
        }

        /// <summary>
        /// Replaces characters that are special in LDAP filter values with a backslash and their
        /// two-digit hex code, so "x(1)" becomes "x\281\29". Null or empty input is returned
        /// unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    // Each input character is mapped once and the output is never rescanned, so
                    // the backslashes inserted for other characters are not escaped again.
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }

            return escaped.ToString();
        }
        private void CloseGroup()
        {
            Query.Append(')');
        }

        /// <summary>
        /// Appends the text verbatim, with no escaping or bracket balancing, so the caller must
        /// supply well-formed parentheses.
        /// </summary>
        public void Raw(string filter)
        {
            Query.Append(filter);
        }

        public void Clear()
        {
            // Replaces the buffer and restores the opening '(' so ToString still yields a balanced
            // filter. The connection set by SetConnection is kept.
            Query = new StringBuilder();
            Query.Append('(');
        }

        public IList<IDictionary<string, string[]>> Execute(string path, string[] attributes, System.DirectoryServices.SearchScope scope = System.DirectoryServices.SearchScope.OneLevel, bool tombstone = false)
        {
            // The collection is disposed once its rows are copied into dictionaries keyed by the
            // requested attributes, so the caller receives plain data.
            using var searchResultCollection = ExecuteEntries(path, attributes, scope, tombstone);

            return searchResultCollection.ToDictionaryList(attributes);
        }

        /// <summary>
        /// Returns the live result collection, which the caller owns and must dispose.
        /// </summary>
        public System.DirectoryServices.SearchResultCollection ExecuteEntries(string path, string[] attributes, System.DirectoryServices.SearchScope scope = System.DirectoryServices.SearchScope.OneLevel, bool tombstone = false)
        {
            var stringQuery = ToString();

            if (DirectoryEntry == null)
            {
                throw new DirectoryEntryNotSetException("DirectoryEntry is not set for " + stringQuery);
            }

            // A page size of 0 leaves paging off for FindAll.
            using var searcher = CreateSearcher(attributes, scope, tombstone, stringQuery, 0);

            return searcher.FindAll();
        }

        public IDirectoryEntryProxy ExecuteOne(string path, string[] attributes, System.DirectoryServices.SearchScope scope = System.DirectoryServices.SearchScope.OneLevel, bool tombstone = false)
        {
            var stringQuery = ToString();

            if (DirectoryEntry == null)
            {
                throw new DirectoryEntryNotSetException("DirectoryEntry is not set for " + stringQuery);
            }

            using var searcher = CreateSearcher(attributes, scope, tombstone, stringQuery, 1);

            // FindOne returns null when nothing matches. In that case a proxy wrapping a null
            // entry is returned rather than null.
            var entry = searcher.FindOne()?.GetDirectoryEntry();

            if (entry != null)
            {
                // With the property cache on, property reads and writes go through the local
                // cache, and changes are sent to the server only on CommitChanges.
                entry.UsePropertyCache = true;
            }

            return new DirectoryEntryProxy(entry);
        }

        public void SetConnection(System.DirectoryServices.DirectoryEntry directoryEntry)
        {
            DirectoryEntry = directoryEntry;
        }

        public override string ToString()
        {
            // Closes the '(' opened at construction. A buffer holding "(&(a=1)(b=2)" renders as
            // "(&(a=1)(b=2))".
            return $"{Query})";
        }

        /// <summary>
        /// Null or empty attribute names are dropped from the load list. Results are not cached,
        /// referrals are always chased, and entries are sorted ascending by cn.
        /// </summary>
        private DirectorySearcher CreateSearcher(string[] attributes, System.DirectoryServices.SearchScope scope, bool tombstone, string filter, int pageSize)
        {
            return new DirectorySearcher(DirectoryEntry, filter, attributes.Where(c => c.IsNotNullOrEmpty()).ToArray())
            {
                CacheResults = false,
                SearchScope = scope,
                Tombstone = tombstone,
                Asynchronous = false,
                ReferralChasing = ReferralChasingOption.All,
                Sort = new SortOption("cn", global::System.DirectoryServices.SortDirection.Ascending),
                PageSize = pageSize
            };
        }
    }
}
