/*
 * Finds, creates, deletes and updates directory objects, including incremental change searches
 * driven by a bookmark. GetChanged and GetDeleted first build a filter from the bookmark's lower
 * bound for the filter id, or from the filter's seed when none is stored, and leave out
 * identifiers already handled at that bound. GetChanged then runs a second search for the
 * bookmark's tail identifiers and merges in the entries not already found. Every search method
 * clears the Query builder inherited from the base class, adds its terms and executes, so each
 * search fully replaces the previous filter. Creation, removal and password changes go through
 * Connection and Host instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api;
using MelveVia.ADSync.Api.Constants;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Queries;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Repositories;
using MelveVia.Framework.Extensions;
using System.DirectoryServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    internal class ObjectsRepository : DirectoryRepositoryBase, IObjectsRepository
    {
        public ObjectsRepository(
            IDirectoryEntryFactory directoryEntryFactory,
            ILdapQueryBuilder queryBuilder,
            ILdapConnectionFactory connectionFactory,
            IDirectoryContextFactory directoryContextFactory)
            : base(directoryEntryFactory, connectionFactory, queryBuilder, directoryContextFactory)
        {
        }

        public IList<IDictionary<string, string[]>> GetChanged<T>(ChangedQuery bookmark, Filter<T> filter, MappingFieldBase<T>[] fields)
            where T : Enum
        {
            BuildChangedQuery(bookmark, filter);

            var attributes = FilterExtensions.BuildAttributes(filter, fields);

            // ToList copies the results into a List so the tail entries can be appended. This
            // search must finish first, because TailIdentifierQuery clears and rebuilds the shared
            // Query.
            var results = Query.Execute(
                filter.SearchBase,
                attributes,
                SearchScope.Subtree,
                false).ToList();

            // Only tail entries whose first distinguishedName value is not already in the change
            // results are appended.
            var extras = 
                TailIdentifierQuery(bookmark, filter, fields)
                    .Where(result => IsMissing(results, result));

            results.AddRange(extras);

            return results;
        }

        private static bool IsMissing(List<IDictionary<string, string[]>> results, IDictionary<string, string[]> result)
        {
            // An entry counts as missing when no existing entry has the same first
            // distinguishedName value. For example, an entry at CN=a that the change search
            // already returned is skipped.
            return results.All(e => e[Attributes.DistinguishedName][0] != result[Attributes.DistinguishedName][0]);
        }

        public IList<IDictionary<string, string[]>> GetDeleted<T>(ChangedQuery bookmark, Filter<T> filter, MappingFieldBase<T>[] fields)
            where T : Enum
        {
            BuildChangedQuery(bookmark, filter);

            // This term is added under the And built by BuildChangedQuery, so only entries whose
            // objectClass matches the deleted class are returned. The final Execute argument is
            // true here but false in every other search in this class.
            Query.Equal(Attributes.ObjectClass, ObjectClass.Deleted);

            var attributes = FilterExtensions.BuildAttributes(filter, fields);

            return Query.Execute(
                filter.SearchBase,
                attributes,
                SearchScope.Subtree,
                true);
        }

        public IDictionary<string, string> GetExistingDns(
            string searchBase, 
            string managedField, 
            ObjectClass objectClass,
            params string[] managedValues)
        {
            Query.Clear();

            Query.Or();

            // Records whether managedValues had any element. With none, an empty dictionary is
            // returned without searching.
            var hasValue = false;

            foreach (var value in managedValues)
            {
                Query.Equal(managedField, value);

                hasValue = true;
            }

            if (!hasValue)
            {
                return new Dictionary<string, string>();
            }

            // Distinct leaves a single attribute when managedField is itself the distinguishedName
            // attribute.
            var attributes =
                new []{Attributes.DistinguishedName, managedField}
                    .Distinct()
                    .ToArray();

            // Maps each entry's first managedField value to its first distinguishedName value. Two
            // entries with the same managed value make ToDictionary throw an ArgumentException.
            return Query
                .Execute(
                    searchBase,
                    attributes,
                    SearchScope.Subtree,
                    false)
                .ToDictionary(e => e[managedField][0], e => e[Attributes.DistinguishedName][0]);

        }

        public string GetExistingDnByObjectSid(string searchBase, string objectSid)
        {
            Query.Clear();

            Query.Equal(Attributes.ObjectSid, objectSid);

            var attributes = new []{Attributes.DistinguishedName};

            var results = Query.Execute(searchBase, attributes, SearchScope.Subtree, false);

            // Returns null when nothing matches. With several matches, only the first entry's
            // first distinguishedName value is returned.
            if (!results.Any())
            {
                return null;
            }

            return results.First()[Attributes.DistinguishedName].First();
        }

        public string GetExistingDnByDistinguishedName(string searchBase, string distinguishedName)
        {
            // Searches under searchBase for the given name itself, so the result is that name when
            // the entry exists there and null when it does not.
            Query.Clear();

            Query.Equal(Attributes.DistinguishedName, distinguishedName);

            var attributes = new []{Attributes.DistinguishedName};

            var results = Query.Execute(searchBase, attributes, SearchScope.Subtree, false);

            if (!results.Any())
            {
                return null;
            }

            return results.First()[Attributes.DistinguishedName].First();
        }

        public void DeleteObject(
            string searchBase, 
            string idField,
            string idValue, 
            ObjectClass objectClassType,
            string objectSidString = null)
        {
            // A known SID takes precedence over the idField and idValue lookup.
            if (objectSidString != null)
            {
                Connection.TryRemoveChild(objectSidString, objectClassType.PrimaryClass);

                return;
            }

            // Without a SID, the entry is located by idField equal to idValue, and the object
            // class's primary class is passed along.
            Connection.TryRemoveChild(idField, idValue, objectClassType.PrimaryClass);
        }

        public IList<IDictionary<string, string[]>> GetObjects(
            string searchBase,
            string[] attributes,
            string idField, 
            params string[] idValues)
        {
            // A null or empty idValues returns an empty list without touching Query.
            if (idValues == null || idValues.Length == 0)
            {
                return new List<IDictionary<string, string[]>>();
            }

            Query.Clear();

            // The Or combinator is only needed to join two or more terms, so a single value
            // becomes a plain equality filter.
            if (idValues.Length > 1)
            {
                Query.Or();
            }

            foreach (var idValue in idValues)
            {
                Query.Equal(idField, idValue);
            }

            return Query.Execute(searchBase, attributes, SearchScope.Subtree, false);
        }

        public void UpdateObjectPassword(string searchBase, string distinguishedName, string password)
        {
            // The principal context is created for searchBase and disposed once the password has
            // been written.
            using (var context = Host.ToPrincipalContext(searchBase))
            {
                context.UpdateUnicodePasswordByDn(distinguishedName, password);
            }
        }

        public IDirectoryEntryProxy GetObject(string searchBase, string idField, string[] attributes, string idValue)
        {
            Query.Clear();

            Query.Equal(idField, idValue);

            return Query.ExecuteOne(searchBase, attributes, SearchScope.Subtree, false);
        }

        public IDirectoryEntryProxy AddObject(
            string distinguishedName, string objectClass, 
            string parentDn,
            bool autoCreatePath)
        {
            var added = Connection.AddChild(
                distinguishedName, objectClass, 
                parentDn, autoCreatePath);

            // CommitChanges is called on the new entry before it is handed back to the caller.
            added.CommitChanges();

            return added;
        }

        /// <summary>
        /// Builds an And of three parts. The first is a raw clause joining the filter's own filter
        /// text, a resource string, and ChangeCondition formatted with the current bookmark. The
        /// second is a presence test on the identifier field. The third, added only when the
        /// bookmark lists changed identifiers for this filter, is a negated group that leaves out
        /// entries already seen at the lower bound.
        /// </summary>
        private void BuildChangedQuery(ChangedQuery bookmark, FilterBase filter)
        {
            Query.Clear();
            Query.And();

            Query.Raw(
                LdapSyntax.OPEN + filter.Filter + ResourceStrings.GetString(1363986841) +
                string.Format(filter.ChangeCondition, ExtractBookmark(bookmark, filter)) + LdapSyntax.CLOSE);

            Query.Equal(filter.IdentifierField, LdapOperators.PRESENT);

            // Example: ChangedIdentifiers maps the filter id to u1 and u2, and LowerBounds maps it
            // to 500. The group then excludes entries whose change field is 500 and whose
            // identifier is u1 or u2. Other entries at 500 are still returned.
            if (bookmark.ChangedIdentifiers.GetValueOrDefault(filter.FilterId, Array.Empty<string>()).Any())
            {
                var rewindFrom = bookmark.LowerBounds[filter.FilterId];
                using (Query.Not())
                using (Query.Group())
                {
                    Query.Or();
                    foreach (var identifier in bookmark.ChangedIdentifiers[filter.FilterId])
                    {
                        using (Query.Group())
                        {
                            Query.And();
                            Query.Equal(filter.ChangeField, rewindFrom);
                            Query.Equal(filter.IdentifierField, identifier);
                        }
                    }
                }
            }
        }

        private static string ExtractBookmark(ChangedQuery bookmark, FilterBase filter)
        {
            // Falls back to SeedBookmark both when LowerBounds has no entry for the filter id and
            // when the stored value is null or empty. For example, a stored 500 is returned as is,
            // while an empty string yields the seed.
            var existingBookmark = 
                bookmark.LowerBounds.GetValueOrDefault(
                    filter.FilterId, 
                    filter.SeedBookmark);

            if (existingBookmark.IsNullOrEmpty())
            {
                existingBookmark = filter.SeedBookmark;
            }

            return existingBookmark;
        }

        private IEnumerable<IDictionary<string, string[]>> TailIdentifierQuery<T>(
            ChangedQuery bookmark,
            Filter<T> filter,
            MappingFieldBase<T>[] fields)
            where T : Enum
        {
            // With no tail updates there is no second search, and an empty list is returned.
            if (!bookmark.TailUpdates.Any())
            {
                return new List<IDictionary<string, string[]>>();
            }

            Query.Clear();
            Query.And();

            Query.Raw(LdapSyntax.OPEN + filter.Filter + LdapSyntax.CLOSE);

            // Each TailUpdates value becomes one identifier equality inside an Or group, and that
            // group is ANDed with the filter's own filter text. The keys of TailUpdates are not
            // used.
            using (Query.Group())
            {
                Query.Or();
                foreach (var tailingIdentifier in bookmark.TailUpdates)
                {
                    Query.Equal(filter.IdentifierField, tailingIdentifier.Value);
                }
            }

            var attributes = FilterExtensions.BuildAttributes(filter, fields);

            return Query
                .Execute(
                    filter.SearchBase,
                    attributes,
                    SearchScope.Subtree,
                    false);
        }
    }
}
