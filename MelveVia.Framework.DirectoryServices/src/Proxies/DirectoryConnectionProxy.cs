/*
 * Wraps one DirectoryEntry, the search base set up by a repository's Connect, and runs deletions,
 * child additions and cache refreshes against it. Both removal methods build an AND filter through
 * LdapQueryBuilder, search the subtree under the entry, and delete only the first match through
 * its parent. The proxy owns the entry and disposes it when the proxy is disposed.
 */
using System;
using System.DirectoryServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Builders;
using MelveVia.Framework.DirectoryServices.Helpers;

namespace MelveVia.Framework.DirectoryServices.Proxies
{
    [ExcludeFromCodeCoverage]
    internal class DirectoryConnectionProxy : IDirectoryConnectionProxy, IDisposable
    {
        /// <summary>
        /// Owned by this proxy, so disposing the proxy also disposes this entry for every other
        /// holder of it.
        /// </summary>
        private readonly DirectoryEntry _entry;


        public DirectoryConnectionProxy(DirectoryEntry entry)
        {
            _entry = entry;
        }

        [SupportedOSPlatform("windows")]
        public bool TryRemoveChild(string key, string value, string objectClass)
        {
            var ret = false;
            var queryBuilder = new LdapQueryBuilder();
            queryBuilder.Clear();
            // Joins the two Equal conditions that follow, so an object matches only if both the
            // key value and the objectClass agree.
            queryBuilder.And();
            queryBuilder.Equal(key, value);
            queryBuilder.Equal("objectClass", objectClass);

            using var searcher = new DirectorySearcher(_entry, queryBuilder.ToString(), new[] {key});
            searcher.CacheResults = false;
            searcher.SearchScope = SearchScope.Subtree;
            searcher.Tombstone = false;
            searcher.PageSize = 1;
            // FindOne returns null when nothing matches, which gives false. When several objects
            // match, only the first one found is removed.
            var result = searcher.FindOne();

            if (result is not null)
            {
                using DirectoryEntry de = result.GetDirectoryEntry();
                using var parent = de.Parent;
                // The removal goes through the parent's Children and is written by committing the
                // parent. The using statements dispose both entries afterwards.
                parent.Children.Remove(de);
                parent.CommitChanges();
                ret = true;
            }

            return ret;
        }

        [SupportedOSPlatform("windows")]
        public bool TryRemoveChild(string objectSid, string objectClass)
        {
            var ret = false;
            var queryBuilder = new LdapQueryBuilder();
            queryBuilder.Clear();
            queryBuilder.And();
            // Works like the key and value overload, but matches on objectSid and loads
            // distinguishedName, not the matched attribute.
            queryBuilder.Equal("objectSid", objectSid);
            queryBuilder.Equal("objectClass", objectClass);

            using var searcher = new DirectorySearcher(_entry, queryBuilder.ToString(), new[] {"distinguishedName"});
            searcher.CacheResults = false;
            searcher.SearchScope = SearchScope.Subtree;
            searcher.Tombstone = false;
            searcher.PageSize = 1;
            var result = searcher.FindOne();

            if (result is not null)
            {
                using DirectoryEntry de = result.GetDirectoryEntry();
                using var parent = de.Parent;
                parent.Children.Remove(de);
                parent.CommitChanges();
                ret = true;
            }

            return ret;
        }

        [SupportedOSPlatform("windows")]
        public string GetRoot()
        {
            // Throws when the connection entry holds no distinguishedName value.
            return _entry.Properties["distinguishedName"][0].ToString()!;
        }

        [SupportedOSPlatform("windows")]
        public IDirectoryEntryProxy AddChild(string dn, string type, string parentDn, bool create = false)
        {
            // GetParent resolves parentDn under the domain root of the entry and creates missing
            // ancestors when create is true, otherwise it throws. The child returned by
            // Children.Add is not committed here.
            return new DirectoryEntryProxy(DirectoryEntryHelper.GetParent(_entry, parentDn, create)?.Children.Add(dn, type));
        }

        [SupportedOSPlatform("windows")]
        public void RefreshCache()
        {
            // Reloads the entry's property values from the directory, so values such as the one
            // GetRoot reads reflect the server.
            _entry.RefreshCache();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the entry is released here. Entries handed out through AddChild are not
                // tracked by the proxy.
                _entry.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
