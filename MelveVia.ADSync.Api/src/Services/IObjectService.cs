/*
 * Declares directory operations over change envelopes for an object class. Rename, move, delete
 * and add-or-update each return a list of per-object change results. Lookups cover existing
 * distinguished names, return attribute values and group membership. Connect takes a host and a
 * base, while none of the other methods takes a host argument.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using System;
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Services
{
    public interface IObjectService
    {
        IList<ObjectChangeResult> RenameObjects<T>(ObjectClass objectClass, ChangeEnvelope<T>[] changes,
            FilterBase filter) where T : Enum;

        /// <summary>
        /// Returns two levels of string-keyed dictionaries, with object arrays as the innermost
        /// values.
        /// </summary>
        IDictionary<string, IDictionary<string, object[]>> GetReturnValues<T>(ObjectClass objectClass, ChangeEnvelope<T>[] changes, Filter<T> filter,
            string[] returnAttributes) where T : Enum;

        /// <summary>
        /// Maps each change envelope to a distinguished name string; the old flag defaults to
        /// false.
        /// </summary>
        Dictionary<ChangeEnvelope<T>, string> GetExistingDns<T>(ObjectClass objectClass,
            IEnumerable<ChangeEnvelope<T>> changes, FilterBase filter, bool old = false) where T : Enum;

        IList<ObjectChangeResult> DeleteObjects<T>(ObjectClass objectClass, IEnumerable<ChangeEnvelope<T>> changes,
            FilterBase filter) where T : Enum;

        IList<ObjectChangeResult> AddOrUpdateObjects<T>(ObjectClass objectClass, ChangeEnvelope<T>[] changes, Filter<T> filter,
            MappingFieldBase<T>[] mappingFields) where T : Enum;

        void Connect(HostDetails host, string @base);

        IList<ObjectChangeResult> MoveObjects<T>(ObjectClass objectClass,
            ChangeEnvelope<T>[] changes, Filter<T> filter) where T : Enum;

        /// <summary>
        /// Takes the attribute names as IEnumerable&lt;string&gt;, whereas IObjectFacade.GetMembers
        /// takes a string array.
        /// </summary>
        IList<IDictionary<string, string[]>> GetMembers(FilterBase filter, string distinguishedName, IEnumerable<string> attrs);

        void AddMemberToGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier);

        void RemoveMemberFromGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier);

        string GetMemberDn(FilterBase filter, ObjectIdentifier memberIdentifier);
    }
}
