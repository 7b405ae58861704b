/*
 * Reads and writes one lookup attribute on directory entries. Searches find the entries whose
 * identifier attribute equals a given value. Writes send batches of modify requests that add or
 * delete values of a named attribute. Each search clears the Query builder inherited from the base
 * repository, adds one equality term and then runs it. The writes skip the builder and hand
 * ModifyRequest arrays to the base Send.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Repositories;
using SearchScope = System.DirectoryServices.SearchScope;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Versioning;

    [ExcludeFromCodeCoverage]
    [SupportedOSPlatform("windows")]
    internal class LookupRepository : DirectoryRepositoryBase, ILookupRepository
    {
        /// <summary>
        /// Passes all four factories unchanged to the base repository, which supplies the Query
        /// builder and the Send method used below.
        /// </summary>
        public LookupRepository(
            IDirectoryEntryFactory directoryEntryFactory, 
            ILdapConnectionFactory ldapConnectionFactory, 
            ILdapQueryBuilder queryBuilder,
            IDirectoryContextFactory directoryContextFactory)
            : base(directoryEntryFactory, ldapConnectionFactory, queryBuilder, directoryContextFactory)
        {
        }

        public IList<IDictionary<string, string[]>> LookupMany(
            string searchBase, 
            string identifierField, 
            string valueField, 
            string identifier, 
            params string[] attributes)
        {
            // Query is builder state shared by every method of this instance, so it is cleared
            // before each new filter is built.
            Query.Clear();

            Query.Equal(identifierField, identifier);

            // Returns the whole result list at once. valueField only widens the requested
            // attribute list and plays no part in the filter.
            return Query.Execute(
                searchBase,
                attributes.Union(new []{identifierField, valueField}).ToArray(),
                SearchScope.Subtree,
                false);
        }

        public  IEnumerable<IDictionary<string, string[]>> Lookup(
            string searchBase, 
            string identifierField, 
            string valueField, 
            string identifier, 
            params string[] attributes)
        {
            // This is an iterator, so none of this runs until the caller starts enumerating. The
            // Query builder is cleared and filled at that moment, not when the method is called.
            Query.Clear();

            Query.Equal(identifierField, identifier);

            // The attributes requested are the params values plus identifierField and valueField. Union
            // drops duplicates.
            var results =
                Query.ExecuteEntries(searchBase, 
                    attributes.Union(new []{identifierField, valueField}).ToArray(),
                    SearchScope.Subtree,
                    false);

            var requestedAttributes = attributes.Union(new []{identifierField, valueField}).ToArray();
            foreach (SearchResult result in results)
            {
                // Each SearchResult is turned into a dictionary that holds only the attributes
                // that were requested.
                yield return result.ToDictionary(requestedAttributes);
                
            }

        }

        public void DeleteValues(string valueField, IEnumerable<string> distinguishedNames)
        {
            // Sends one ModifyRequest per entry, all in a single Send call. Each request deletes
            // every value of valueField on that entry.
            Send(
                distinguishedNames.Select(
                    distinguishedName => new ModifyRequest(distinguishedName , DirectoryAttributeOperation.Delete, valueField))
                .Cast<DirectoryRequest>()
                .ToArray());
        }

        public void AddValues(string valueField, ICollection<KeyValuePair<string, string>> updateValues)
        {
            var requests = new List<DirectoryRequest>();

            foreach (var updateValue in updateValues)
            {
                // The pair key is used as the entry's distinguished name, and the pair value is
                // added to valueField. All requests go out together in the single Send below.
                requests.Add(new ModifyRequest(updateValue.Key , DirectoryAttributeOperation.Add, valueField, updateValue.Value));
            }

            Send(requests.ToArray());
        }
        
    }
}
