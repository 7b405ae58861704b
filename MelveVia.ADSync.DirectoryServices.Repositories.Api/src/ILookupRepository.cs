/*
 * Declares a disposable lookup contract that searches a base by an identifier field and reads a
 * value field, with bulk removal and addition of values in that field.
 */
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using System;
using System.Collections.Generic;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Api
{
    public interface ILookupRepository : IDirectoryRepository, IDisposable
    {
        /// <summary>
        /// Returns an IEnumerable, unlike LookupMany's IList, so callers needing counts or indexing
        /// should materialise it first.
        /// </summary>
        IEnumerable<IDictionary<string, string[]>> Lookup(string @base, string identifierField, string valueField, string identifier, params string[] attributes);
        IList<IDictionary<string, string[]>> LookupMany(string @base, string identifierField, string valueField, string identifier, params string[] attributes);
        void DeleteValues(string valueField, IEnumerable<string> distinguishedNames);
        void AddValues(string valueField, ICollection<KeyValuePair<string, string>> updateValues);
    }
}
