/*
 * Wraps a single DirectoryEntry behind IDirectoryEntryProxy so callers can read, add, remove and
 * clear property values, export them as dictionaries, and move, rename or reload the entry. Value
 * edits only change the entry's local property cache. They reach the directory when CommitChanges
 * is called, and RefreshCache reloads the cache from the directory, dropping edits not yet
 * committed.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.DirectoryServices.Helpers;

namespace MelveVia.Framework.DirectoryServices.Proxies
{
    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    internal class DirectoryEntryProxy : IDirectoryEntryProxy
    {
        private readonly DirectoryEntry de;

        public DirectoryEntryProxy(DirectoryEntry de)
        {
            this.de = de;
        }

        public DirectoryEntry DirectoryEntry => de;


        public IEnumerable<string> GetPropertyValues(string key)
        {
            return DirectoryEntry.Properties[key].ToStringEnumerable();
        }


        public void CommitChanges()
        {
            DirectoryEntry.CommitChanges();
        }


        public void AddPropertyValue(string prop, object val, bool force = false)
        {
            // Reads as (property absent | force) || value absent. Without force, a value already
            // present is skipped; with force, it is added again. The single | evaluates both of
            // its sides.
            if (!DirectoryEntry.Properties.Contains(prop) | force || !DirectoryEntry.Properties[prop].Contains(val))
            {
                DirectoryEntry.Properties[prop].Add(val);
            }
        }


        public void RemovePropertyValue(string prop, object val)
        {
            // Removes only a value that is present, so an absent value is a no-op.
            if (DirectoryEntry.Properties[prop].Contains(val))
            {
                DirectoryEntry.Properties[prop].Remove(val);
            }
        }


        public bool TryClearProperty(string prop)
        {
            // Returns true when the property is absent as well as when clearing succeeds. Any
            // exception from Clear is swallowed and reported as false.
            var ret = true;
            if (DirectoryEntry.Properties.Contains(prop))
            {
                try
                {
                    DirectoryEntry.Properties[prop].Clear();
                }
                catch
                {
                    ret = false;
                }
            }

            return ret;
        }


        public bool HasProperty(string key)
        {
            return DirectoryEntry.Properties.Contains(key);
        }


        public IDictionary<string, object[]> ToDictionary()
        {
            var properties = new Dictionary<string, object[]>();
            // A null wrapped entry yields an empty dictionary instead of throwing.
            if (DirectoryEntry != null)
            {
                foreach (var propertyName in DirectoryEntry.Properties.PropertyNames)
                {
                    properties.Add($"{propertyName}",
                        DirectoryEntry.Properties[$"{propertyName}"].ToObjectEnumerable().ToArray());
                }
            }

            return properties;
        }


        public IDictionary<string, object[]> ToDictionary(string[] attrs)
        {
            var properties = new Dictionary<string, object[]>();
            if (DirectoryEntry != null)
            {
                // Names the entry lacks are skipped. A name repeated in attrs makes Add throw
                // ArgumentException.
                foreach (var attributeName in attrs.Where(s => DirectoryEntry.Properties.Contains(s)))
                {
                    properties.Add(attributeName,
                        DirectoryEntry.Properties[attributeName].ToObjectEnumerable().ToArray());
                }
            }

            return properties;
        }


        public void MoveTo(string dn, bool create = false)
        {
            // The create flag is passed to DirectoryEntryHelper.GetParent unchanged, and the entry
            // it returns for dn becomes the new parent.
            var parent = DirectoryEntryHelper.GetParent(DirectoryEntry, dn, create);
            DirectoryEntry.MoveTo(parent);
        }


        public string Path => DirectoryEntry.Path;


        public void RefreshCache()
        {
            DirectoryEntry.RefreshCache();
        }


        public void Rename(string rdn)
        {
            DirectoryEntry.Rename(rdn);
        }
    }
}
