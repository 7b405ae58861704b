/*
 * Finds a directory object by distinguished name somewhere under the domain root above a given
 * entry, and can create the object and any missing ancestors. The lookup climbs to the first "DC="
 * ancestor and then searches the whole subtree. If nothing is found, it either throws or creates
 * the object level by level, recursing on the parent DN.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using MelveVia.Framework.DirectoryServices.Builders;

namespace MelveVia.Framework.DirectoryServices.Helpers
{
    [ExcludeFromCodeCoverage]
    internal static class DirectoryEntryHelper
    {
        [SupportedOSPlatform("windows")]
        internal static DirectoryEntry GetParent(DirectoryEntry entry, string dn, bool create = false)
        {
            var root = entry;
            // Climbs through Parent until the entry's name starts with "DC=". Each intermediate
            // entry opened on the way is disposed, but the caller's own entry is not.
            while (!root.Name.StartsWith("DC="))
            {
                var child = root;
                root = root.Parent;
                if (child != entry)
                {
                    child.Dispose();
                }
            }

            var queryBuilder = new LdapQueryBuilder();
            queryBuilder.Clear();
            queryBuilder.Equal("distinguishedName", dn);
            // Matches the exact distinguishedName and loads only that attribute, so a result only
            // proves the object exists.
            using var searcher = new DirectorySearcher(root, queryBuilder.ToString(), new []{"distinguishedName"});
            searcher.CacheResults = false;
            searcher.SearchScope = SearchScope.Subtree;
            searcher.Tombstone = false;
            searcher.PageSize = 1;
            using var result = searcher.FindAll();
            if (result.Count > 0)
            {
                return result[0].GetDirectoryEntry();
            }

            // Without create, a missing DN is an error and not a null result.
            if (!create)
            {
                throw new ActiveDirectoryObjectNotFoundException($"Directory entry not found: {dn}");
            }

            // For example, "OU=A,DC=x,DC=y" gives type "organizationalUnit", parent "DC=x,DC=y" and
            // name "OU=A"; an escaped comma stays inside its RDN. A DC= first component becomes
            // domainDNS, any other a container.
            string type = dn.Substring(0, dn.IndexOf('=')).ToUpper() switch { "DC" => "domainDNS", "OU" => "organizationalUnit", _ => "container" };
            var rdns = Regex.Split(dn, @"(?<!\\),");
            // Recursion stops at the first ancestor that the search finds, so only the missing
            // levels are created, from the top down. Each level starts its climb again from the
            // original entry.
            DirectoryEntry parent = GetParent(entry, String.Join(",", rdns.Skip(1)), true);
            string name = rdns.First().Trim();
            // Children.Add only stages the new object, and CommitChanges writes it to the
            // directory before it is returned.
            var createdEntry = parent.Children.Add(name, type);
            createdEntry.CommitChanges();
            return createdEntry;

        }
        
    }
}
