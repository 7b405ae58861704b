/*
 * Declares object operations reached through the scoped facade: saving and restoring changed
 * identifiers grouped by change type and then by an integer key, processing outbound change
 * envelopes, and reading or editing group membership under a filter.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Facades
{
    public interface IObjectFacade
    {
        ValueTask<IDictionary<ChangeType, Dictionary<int, string[]>>> RestoreChangedIdentifiersAsync();
        Task StoreChangedIdentifiersAsync(IDictionary<ChangeType, Dictionary<int, string[]>> changedIdentifiers);
        /// <summary>
        /// The identifier map is optional and defaults to null when a caller omits it.
        /// </summary>
        Task<IList<ChangeEnvelope<T>>> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes, Dictionary<int, string[]> changedIdentifiers = null) where T : Enum;
        IList<IDictionary<string, string[]>> GetMembers(FilterBase filter, string distinguishedName, string[] attrs);
        void AddMemberToGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier);
        void RemoveMemberFromGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier);
        string GetMemberDn(FilterBase filter, ObjectIdentifier memberIdentifier);
    }
}
