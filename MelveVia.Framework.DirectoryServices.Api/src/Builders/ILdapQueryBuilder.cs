/*
 * Declares the contract for composing an LDAP filter through successive condition calls and
 * running it against the DirectoryEntry given to SetConnection. Results come back as
 * attribute-to-values dictionaries, as raw search results or as one entry proxy.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Proxies;

namespace MelveVia.Framework.DirectoryServices.Api.Builders
{
    public interface ILdapQueryBuilder
    {
        /// <summary>
        /// Not and Group return IDisposable, so the conditions they enclose can sit inside a using
        /// block.
        /// </summary>
        IDisposable Not();
        void And();
        void Or();
        IDisposable Group();
        void Equal(string field, string value);
        void LessThanOrEqualTo(string field, string value);
        void GreaterThanOrEqualTo(string field, string value);
        void Raw(string condition);
        void Clear();

        /// <summary>
        /// The default scope, OneLevel, covers only the base's direct children and not the base
        /// entry itself; tombstone defaults to false.
        /// </summary>
        [SupportedOSPlatform("windows")]
        IList<IDictionary<string, string[]>> Execute(
            string @base,
            string[] attrs,
            SearchScope scope = SearchScope.OneLevel,
            bool tombstone = false);

        [SupportedOSPlatform("windows")]
        SearchResultCollection ExecuteEntries(
            string @base,
            string[] attrs,
            SearchScope scope = SearchScope.OneLevel,
            bool tombstone = false);

        [SupportedOSPlatform("windows")]
        IDirectoryEntryProxy ExecuteOne(
            string @base,
            string[] attrs,
            SearchScope scope = SearchScope.OneLevel,
            bool tombstone = false);

        void SetConnection(DirectoryEntry connection);
    }
}
