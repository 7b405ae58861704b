/*
 * Declares a disposable connection handle that adds, removes and refreshes child entries and
 * reports the root.
 */
using System;
using System.DirectoryServices;

namespace MelveVia.Framework.DirectoryServices.Api.Proxies
{
    public interface IDirectoryConnectionProxy : IDisposable
    {
        /// <summary>
        /// The removal overloads find the child either by a field and value or by its SID string,
        /// each narrowed by objectClass.
        /// </summary>
        bool TryRemoveChild(string lookupField, string value, string objectClass);
        bool TryRemoveChild(string objectSidString, string objectClass);
        string GetRoot();
        IDirectoryEntryProxy AddChild(string dn, string objectClass, string parentDn, bool autoCreatePath = false);
        void RefreshCache();
    }
}
