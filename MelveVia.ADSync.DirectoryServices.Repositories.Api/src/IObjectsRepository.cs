/*
 * Declares the contract for reading and writing directory objects: fetching changed or deleted
 * entries through a typed filter and mapping fields, resolving existing DNs by identifier, SID or
 * DN, and creating, deleting and re-passwording objects.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Queries;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using System;
using System.Collections.Generic;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Api
{
    public interface IObjectsRepository : IDirectoryRepository, IDisposable
    {
        /// <summary>
        /// T must be an enum, and the filter and mapping fields share that same enum type.
        /// </summary>
        IList<IDictionary<string, string[]>> GetChanged<T>(ChangedQuery query, Filter<T> filter, MappingFieldBase<T>[] mappingFields) where T : Enum;
        IList<IDictionary<string, string[]>> GetDeleted<T>(ChangedQuery query, Filter<T> filter, MappingFieldBase<T>[] mappingFields) where T : Enum;
        /// <summary>
        /// Identifiers is a params array, so one value or a whole array can be passed, and the
        /// answer is a flat string-to-string dictionary.
        /// </summary>
        IDictionary<string, string> GetExistingDns(string searchBase, string identifierField, ObjectClass objectClass, params string[] identifiers);
        void DeleteObject(string @base, string identifierField, string identifier, ObjectClass objectClass, string objectSidString);
        IList<IDictionary<string, string[]>> GetObjects(string searchBase, string[] attrs, string identifierField, params string[] identifiers);
        void UpdateObjectPassword(string @base, string dn, string password);
        /// <summary>
        /// Unlike GetObjects, this returns an IDirectoryEntryProxy for one identifier rather than
        /// attribute dictionaries.
        /// </summary>
        IDirectoryEntryProxy GetObject(string @base, string identifierField, string[] attrs, string identifier);
        IDirectoryEntryProxy AddObject(string distinguishedName, string objectClass, string parentDn, bool autoCreatePath);
        string GetExistingDnByObjectSid(string searchBase, string objectSid);
        string GetExistingDnByDistinguishedName(string @base, string distinguishedName);
    }
}
