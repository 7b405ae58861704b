/*
 * Declares a wrapper around one DirectoryEntry for reading, adding and removing attribute values,
 * committing them, and renaming the entry or moving it under another parent. The wrapped entry
 * stays reachable, and ToDictionary can return every attribute or only the ones named.
 */
using System.Collections.Generic;
using System.DirectoryServices;

namespace MelveVia.Framework.DirectoryServices.Api.Proxies
{
    public interface IDirectoryEntryProxy
    {
        DirectoryEntry DirectoryEntry { get; }

        IEnumerable<string> GetPropertyValues(string property);
        void CommitChanges();
        void AddPropertyValue(string property, object value, bool allowDuplicate = false);
        void RemovePropertyValue(string property, object value);
        bool TryClearProperty(string property);
        bool HasProperty(string property);
        IDictionary<string, object[]> ToDictionary();
        IDictionary<string, object[]> ToDictionary(string[] attrs);
        string Path { get; }
        void RefreshCache();
        void Rename(string newName);
        void MoveTo(string parentDn, bool autoCreatePath = false);
    }
}
