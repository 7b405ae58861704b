/*
 * Applies inbound directory changes (renames, moves, deletions and adds or updates) to directory
 * objects through an object repository, and reports one result per handled change. Each
 * change-applying method first filters the change list by action type. Most then resolve each
 * envelope to its current distinguished name with GetExistingDns, which tries the object SID, then
 * the distinguished name, then the configured identifier attribute, each stage only for envelopes
 * still unresolved. Per-change failures are caught, logged and turned into Failure results so the
 * remaining changes still run. Group membership, member lookups and the repository connection are
 * thin pass-throughs to the same repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Helpers;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.ADSync.Util;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.Extensions;
using Serilog;

namespace MelveVia.ADSync.DirectoryServices.Services
{
    /// <summary>
    /// Stateless apart from its three injected dependencies, so every call works only on the
    /// arguments it is given and the repository's current connection.
    /// </summary>
    internal class DirectoryServicesObjectService : IObjectService
    {
        private readonly IMapper _mapper;
        private readonly IObjectsRepository _objectsRepository;
        private readonly ILogger _logger;

        public DirectoryServicesObjectService(IMapper mapper, IObjectsRepository objectsRepository, ILogger logger)
        {
            this._mapper = mapper;
            this._objectsRepository = objectsRepository;
            // The logger is enriched with this class as its source context; some methods below
            // write to the static Serilog Log.Logger instead, so those entries lack that context.
            this._logger = logger.ForContext<DirectoryServicesObjectService>();
        }

        /// <summary>
        /// Renames each Rename change by resolving its current DN, changing the object's CN, then
        /// rewriting its identifier attribute to the new identifier; changes of other action types
        /// are ignored and get no result.
        /// </summary>
        public IList<ObjectChangeResult> RenameObjects<T>(ObjectClass objectClass, ChangeEnvelope<T>[] changeList, FilterBase filter)
            where T : Enum
        {
            var processedChanges = new List<ObjectChangeResult>();

            var renameList = changeList.Where(x => x.ActionType == ChangeActionType.Rename).ToArray();

            if (renameList.Any())
            {
                // isUpdate is true because the directory still holds the pre-rename values, so the
                // SID, DN and identifier stages read OldObjectIdentifier; only the OU grouping
                // uses the new identifier.
                var existingUsers = GetExistingDns(objectClass, renameList, filter, true);

                foreach (var rename in renameList)
                {
                    try
                    {
                        if (existingUsers.TryGetValue(rename, out var existingUserDn))
                        {
                            this._logger.Verbose("USER '{OldName}' FOUND. RENAMING TO '{NewName}'...", rename.OldObjectIdentifier.Name, rename.ObjectIdentifier.Name);
                            // The object is loaded by its resolved DN so the CN change targets the
                            // exact entry found, whichever lookup stage matched it.
                            var existingUser = this._objectsRepository.GetObject(filter.SearchBase,
                                X500Naming.DistinguishedName, new[] {filter.IdentifierField},
                                existingUserDn);
                            // The new name becomes the relative name as "CN=" plus
                            // ObjectIdentifier.Name, e.g. a new name of Ann Lee yields "CN=Ann
                            // Lee".
                            existingUser.Rename($"CN={rename.ObjectIdentifier.Name}");

                            // This second lookup searches by the identifier attribute with the old
                            // identifier, which still matches because the attribute has not been
                            // changed yet; running it after the identifier is rewritten would find
                            // nothing.
                            var existingUserByOldName = this._objectsRepository.GetObject(filter.SearchBase,
                                filter.IdentifierField, new [] { filter.IdentifierField},
                                rename.OldObjectIdentifier.Identifier);

                            // Clearing before adding leaves the identifier attribute holding just
                            // the new value instead of both old and new.
                            existingUserByOldName.TryClearProperty(filter.IdentifierField);
                            existingUserByOldName.AddPropertyValue(filter.IdentifierField, rename.ObjectIdentifier.Identifier);
                            existingUserByOldName.CommitChanges();

                            // Reloads the cached properties after the commit so the object
                            // reflects what the directory now stores.
                            existingUserByOldName.RefreshCache();

                            processedChanges.Add(new ObjectChangeResult
                            {
                                ActionType = rename.ActionType,
                                Identifier = rename.ObjectIdentifier,
                                OldIdentifier = rename.OldObjectIdentifier,
                                Status = ObjectChangeStatus.Success
                            });
                        }
                        else
                        {
                            this._logger.Error("USER '{OldName}' NOT FOUND UNDER '{NewName}'. EXCEPTION THROWN.", rename.OldObjectIdentifier.Name, rename.ObjectIdentifier.Name);
                            // Throwing here routes the missing object into the catch below, so it
                            // is reported as a Failure result rather than being skipped silently.
                            throw new UserUnknownException(rename.OldObjectIdentifier.Identifier);
                        }
                    }
                    catch (Exception e)
                    {
                        // Both log entries are written for every failure, and the loop then moves
                        // on to the next rename.
                        this._logger.Error(e, "USER '{OldName}' RENAME FAILED WITH EXCEPTION '{NewName}'.", rename.OldObjectIdentifier.Name, rename.ObjectIdentifier.Name);
                        this._logger.Error(e, "PROCESSING OBJECT {Identifier} [{ObjectSid}, {DistinguishedName}], EXITING LOOP.", rename.ObjectIdentifier.Identifier, rename.ObjectIdentifier.ObjectSidString, rename.ObjectIdentifier.DistinguishedName);

                        processedChanges.Add(new ObjectChangeResult
                        {
                            ActionType = rename.ActionType,
                            Identifier = rename.ObjectIdentifier,
                            OldIdentifier = rename.OldObjectIdentifier,
                            Status = ObjectChangeStatus.Failure,
                            Exception = e
                        });
                    }
                }
            }
            else
            {
                // With no Rename entries the method returns an empty list.
                this._logger.Debug($"NO ACTIONABLE RENAME OBJECTS FOUND.");
            }

            return processedChanges;
        }

        /// <summary>
        /// Moves each Move change to the OU derived from its new identifier, reporting Success or
        /// Failure per change; other action types are ignored.
        /// </summary>
        public IList<ObjectChangeResult> MoveObjects<T>(
            ObjectClass objectClass,
            ChangeEnvelope<T>[] changeList,
            Filter<T> filter)
            where T : Enum
        {
            var processedChanges = new List<ObjectChangeResult>();

            var moveList = changeList.Where(x => x.ActionType == ChangeActionType.Move).ToArray();

            if (moveList.Any())
            {
                // As with renames, lookup uses the old identifier values because the object still
                // sits at its former location.
                var existingUsers = GetExistingDns(objectClass, moveList, filter, true);

                foreach (var move in moveList)
                {
                    try
                    {
                        if (existingUsers.TryGetValue(move, out var existingUserDn))
                        {
                            // The target OU is computed from the new identifier relative to the
                            // domain base; AutoCreatePath is passed to MoveTo along with it.
                            var ouBase = move.ObjectIdentifier.GetOuBase(filter.Domain.Base);

                            this._logger.Verbose("USER '{OldName}' FOUND. MOVING TO '{OuBase}'...", move.OldObjectIdentifier.Name, ouBase);

                            this._objectsRepository.GetObject(filter.SearchBase, X500Naming.DistinguishedName, new []{ filter.IdentifierField }, existingUserDn)
                                .MoveTo(ouBase, filter.AutoCreatePath);
                        }
                        else
                        {
                            this._logger.Error("USER '{OldName}' NOT FOUND UNDER '{NewName}'. EXCEPTION THROWN.", move.OldObjectIdentifier.Name, move.ObjectIdentifier.Name);
                            throw new UserUnknownException(move.OldObjectIdentifier.Identifier);
                        }

                        // Reached only for found objects, since the else branch always throws.
                        processedChanges.Add(new ObjectChangeResult
                        {
                            ActionType = move.ActionType,
                            Identifier = move.ObjectIdentifier,
                            OldIdentifier = move.OldObjectIdentifier,
                            Status = ObjectChangeStatus.Success
                        });
                    }
                    catch (Exception e)
                    {
                        // The failure is recorded and the loop continues with the next move.
                        this._logger.Error(e, "USER '{OldName}' MOVE FAILED WITH EXCEPTION '{NewName}'.", move.OldObjectIdentifier.Name, move.ObjectIdentifier.Name);

                        processedChanges.Add(new ObjectChangeResult
                        {
                            ActionType = move.ActionType,
                            Identifier = move.ObjectIdentifier,
                            OldIdentifier = move.OldObjectIdentifier,
                            Status = ObjectChangeStatus.Failure,
                            Exception = e
                        });
                    }
                }
            }
            else
            {
                this._logger.Debug($"NO ACTIONABLE MOVE OBJECTS FOUND.");
            }

            return processedChanges;
        }

        /// <summary>
        /// Returns, for each change whose object can be resolved, the requested property values
        /// keyed by the change's new identifier.
        /// </summary>
        public IDictionary<string, IDictionary<string, object[]>> GetReturnValues<T>(ObjectClass objectClass, ChangeEnvelope<T>[] changeList, Filter<T> filter,
            string[] propertiesToGet)
            where T : Enum
        {
            var returnList = new Dictionary<string, IDictionary<string, object[]>>();

            // Forcing isUpdate to false as we need to grab the new DN after a move
            var foundUsers = GetExistingDns(objectClass, changeList, filter, false);

            foreach (var (envelope, existingDn) in foundUsers)
            {
                foundUsers.AddOrUpdate(envelope, existingDn);
            }

            foreach (var item in changeList)
            {
                // Changes that cannot be resolved are left out of the result; GetExistingDns has
                // already logged them.
                if (foundUsers.TryGetValue(item, out var correctDn))
                {
                    // The identifier attribute is loaded alongside the requested properties, but
                    // only propertiesToGet are copied into the returned dictionary.
                    var user = this._objectsRepository.GetObject(filter.SearchBase, X500Naming.DistinguishedName, propertiesToGet.Append(filter.IdentifierField).ToArray(), correctDn);
                    // Dictionary.Add throws on a repeated key, so two changes with the same new
                    // identifier make the method throw, since nothing here catches it.
                    returnList.Add(item.ObjectIdentifier.Identifier, user.ToDictionary(propertiesToGet));
                }
            }

            return returnList;
        }

        /// <summary>
        /// Resolves each envelope to the DN of its existing directory object, returning only the
        /// envelopes that were found; isUpdate chooses whether the old or the new identifier values
        /// are searched.
        /// </summary>
        public Dictionary<ChangeEnvelope<T>, string> GetExistingDns<T>(ObjectClass objectClass,
            IEnumerable<ChangeEnvelope<T>> filteredList, FilterBase filter, bool isUpdate = false)
            where T : Enum
        {
            var foundUsers = new Dictionary<ChangeEnvelope<T>, string>();
            // A working copy of still-unresolved envelopes; each stage below receives only what
            // earlier stages did not resolve.
            var unknownUsers = filteredList.ToList();

            // Find users by SID
            FindUsersByObjectSid(unknownUsers, filter, isUpdate, foundUsers);
            // Removing matches after each stage keeps a later, weaker match from replacing an
            // earlier one, e.g. an envelope found by SID is never looked up by DN or identifier.
            unknownUsers.RemoveAll(x => foundUsers.ContainsKey(x));

            // Find users by Base
            FindUsersByClosestDn(objectClass, unknownUsers, filter, isUpdate, foundUsers);
            unknownUsers.RemoveAll(x => foundUsers.ContainsKey(x));

            // Find users by Identifier
            FindUsersByIdentifier(objectClass, unknownUsers, filter, isUpdate, foundUsers);
            unknownUsers.RemoveAll(x => foundUsers.ContainsKey(x));

            // Unresolved envelopes are only logged, not thrown, and callers decide what a missing
            // entry means.
            foreach (var item in unknownUsers)
            {
                var identifier = isUpdate ? item.OldObjectIdentifier : item.ObjectIdentifier;

                this._logger.Error(
                    "USER {Identifier} [{ObjectSid}, {DistinguishedName}] NOT FOUND.", identifier.Identifier, identifier.ObjectSidString, identifier.DistinguishedName);
            }

            return foundUsers;
        }

        /// <summary>
        /// First lookup stage: one repository query per envelope by SID string, under the OU base
        /// taken from the new identifier even when isUpdate selects the old SID.
        /// </summary>
        private void FindUsersByObjectSid<T>(IEnumerable<ChangeEnvelope<T>> filteredList, FilterBase filter, bool isUpdate,
            IDictionary<ChangeEnvelope<T>, string> foundUsers)
            where T : Enum
        {
            foreach (var group in filteredList.GroupBy(x => x.ObjectIdentifier.GetOuBase(filter.Domain.Base)))
            {
                foreach (var item in group)
                {
                    var id = isUpdate ? item.OldObjectIdentifier.ObjectSidString : item.ObjectIdentifier.ObjectSidString;

                    // Envelopes without a SID string are skipped here and fall through to the DN
                    // stage.
                    if (id.IsNotNullOrEmpty())
                    {
                        var existingUserDn = this._objectsRepository.GetExistingDnByObjectSid(group.Key, id);

                        // An empty or null result means no object has that SID under the OU, so
                        // nothing is recorded.
                        if (existingUserDn.IsNotNullOrEmpty())
                        {
                            foundUsers.AddOrUpdate(item, existingUserDn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Second lookup stage: one query per envelope using the DN attribute and that envelope's
        /// old or new DN under its OU base.
        /// </summary>
        private void FindUsersByClosestDn<T>(ObjectClass objectClass, IEnumerable<ChangeEnvelope<T>> filteredList, FilterBase filter,
            bool isUpdate, IDictionary<ChangeEnvelope<T>, string> foundUsers)
            where T : Enum
        {
            foreach (var group in filteredList.GroupBy(x => x.ObjectIdentifier.GetOuBase(filter.Domain.Base)))
            {
                foreach (var item in group)
                {
                    var distinguishedName = isUpdate
                        ? item.OldObjectIdentifier.DistinguishedName
                        : item.ObjectIdentifier.DistinguishedName;
                    var existingUsers = this._objectsRepository.GetExistingDns(group.Key, X500Naming.DistinguishedName, objectClass, new[] { distinguishedName });

                    // Only one DN is sent per query, and when the result contains it as a key, the
                    // first value of the result is stored as the match.
                    if (existingUsers.ContainsKey(distinguishedName))
                    {
                        foundUsers.AddOrUpdate(item, existingUsers.Values.First());
                    }
                }
            }
        }

        /// <summary>
        /// Third lookup stage: one batched query per OU group by the configured identifier
        /// attribute, mapping each returned identifier back to its envelope.
        /// </summary>
        private void FindUsersByIdentifier<T>(ObjectClass objectClass, IEnumerable<ChangeEnvelope<T>> filteredList, FilterBase filter,
            bool isUpdate, IDictionary<ChangeEnvelope<T>, string> foundUsers)
            where T : Enum
        {
            foreach (var group in filteredList.GroupBy(x => x.ObjectIdentifier.GetOuBase(filter.Domain.Base)))
            {
                var identifiers = group
                    .Select(item => isUpdate ? item.OldObjectIdentifier.Identifier : item.ObjectIdentifier.Identifier)
                    .ToArray();

                var existingUsers =
                    !identifiers.Any()
                        ? new Dictionary<string, string>()
                        : this._objectsRepository.GetExistingDns(group.Key, filter.IdentifierField, objectClass,
                            identifiers);

                // Each returned pair goes to the first envelope in the group with that identifier;
                // e.g. two envelopes both identified as "a" in one OU leave the second unresolved,
                // and it is logged as not found.
                foreach (var (identifier, dn) in existingUsers)
                {
                    foundUsers.AddOrUpdate(
                        group.FirstOrDefault(x => (isUpdate
                                ? x.OldObjectIdentifier
                                : x.ObjectIdentifier)
                            .Identifier == identifier), dn);
                }
            }
        }

        /// <summary>
        /// Deletes each Deletion change by identifier attribute under the search base, without the
        /// DN resolution the other methods use; other action types are ignored.
        /// </summary>
        public IList<ObjectChangeResult> DeleteObjects<T>(ObjectClass objectClass, IEnumerable<ChangeEnvelope<T>> changeList,
            FilterBase filter)
            where T : Enum
        {
            var processedChanges = new List<ObjectChangeResult>();

            // The filtered changes are materialised once, so the source sequence is enumerated a
            // single time.
            foreach (var change in changeList.Where(x => x.ActionType == ChangeActionType.Deletion).ToArray())
            {
                var objectIdentifier = change.ObjectIdentifier;

                try
                {
                    // The SID's string form; inbound ObjectSid bytes hold no SID (a user's carry
                    // its GoogleId), so the string the change brings is used. None is passed as null.
                    var objectSid = objectIdentifier.ObjectSidString.IsNotNullOrEmpty()
                        ? objectIdentifier.ObjectSidString
                        : null;

                    // The repository receives the identifier attribute, the identifier value, the
                    // object class and the optional SID string to locate the object it deletes.
                    this._objectsRepository.DeleteObject(filter.SearchBase, filter.IdentifierField, objectIdentifier.Identifier, objectClass, objectSid);

                    processedChanges.Add(new ObjectChangeResult
                    {
                        ActionType = change.ActionType,
                        Identifier = change.ObjectIdentifier,
                        OldIdentifier = change.OldObjectIdentifier,
                        Status = ObjectChangeStatus.Success
                    });
                }
                catch (Exception e)
                {
                    // The failure is recorded and deletion continues with the next change.
                    this._logger.Error(e, "FAILED TO DELETE OBJECT {@ar1}, {@ar2}, {@ar3}", objectIdentifier.Identifier, objectIdentifier.ObjectSidString,
                        objectIdentifier.DistinguishedName);

                    processedChanges.Add(new ObjectChangeResult
                    {
                        ActionType = change.ActionType,
                        Identifier = change.ObjectIdentifier,
                        OldIdentifier = change.OldObjectIdentifier,
                        Status = ObjectChangeStatus.Failure,
                        Exception = e
                    });
                }
            }

            return processedChanges;
        }

        /// <summary>
        /// Creates or updates one directory object per change that is neither a deletion nor
        /// password-only, then applies every mapping field the change carries and commits once per
        /// object.
        /// </summary>
        public IList<ObjectChangeResult> AddOrUpdateObjects<T>(ObjectClass objectClass,
            ChangeEnvelope<T>[] changeList,
            Filter<T> filter,
            MappingFieldBase<T>[] mappingFieldConfigurations)
            where T : Enum
        {
            var processedChanges = new List<ObjectChangeResult>();

            // Deletions and password-only changes are excluded here and receive no result from
            // this method.
            var addRemoveList = changeList
                .Where(x => x.IsNotDeleted() && !x.IsPasswordOnly())
                .ToArray();

            try
            {
                // Properties to load on each object: DN, SID, the country fields and every client
                // field named by any mapping configuration; a null configuration contributes none.
                var appendProperties = new[] { X500Naming.DistinguishedName, X500Naming.ObjectSid }
                    .Union(Constants.CountryFields).Union(mappingFieldConfigurations.SelectMany(m => m?.ClientFields ?? Array.Empty<string>()))
                    .Distinct()
                    .ToArray();

                // isUpdate defaults to false, so lookups use the new identifier values.
                var foundUsers = GetExistingDns(objectClass, addRemoveList, filter);

                foreach (var (envelope, existingDn) in foundUsers)
                {
                    foundUsers.AddOrUpdate(envelope, existingDn);
                }

                foreach (var item in addRemoveList)
                {
                    try
                    {
                        // The repository receives the resolved DN map along with the change and
                        // property list, and returns the object the mappings are written into.
                        var user = this._objectsRepository.GetOrAddObject(filter, foundUsers, item, appendProperties, objectClass, this._logger);

                        Log.Logger.Information("USER USERPRINCIPALNAME AFTER GET OR ADD {@user}", user?.Path);

                        // Only mapping fields for which the change carries an envelope are
                        // applied, in configuration order, onto the same object.
                        foreach (var mappingField in mappingFieldConfigurations.Where(x => item.Envelopes.ContainsKey(x.Field)))
                        {
                            var mappingContext =
                                new InboundMappingContext<T>
                                {
                                    Change = item.Envelopes[mappingField.Field].ChangeValue,
                                    MappingField = mappingField,
                                    Filter = filter
                                };

                            // Map(source, destination) writes the mapped change value into the
                            // existing object rather than creating a new one.
                            this._mapper.Map(mappingContext, user);
                        }

                        // A single commit after all fields are mapped, so one object's changes are
                        // sent together.
                        user?.CommitChanges();

                        processedChanges.Add(new ObjectChangeResult
                        {
                            ActionType = item.ActionType,
                            Identifier = item.ObjectIdentifier,
                            OldIdentifier = item.OldObjectIdentifier,
                            Status = ObjectChangeStatus.Success
                        });
                    }
                    catch (Exception e)
                    {
                        // The failure is recorded and the loop continues with the next change.
                        this._logger.Error(e, "PROCESSING OBJECT {Identifier} [{ObjectSid}, {DistinguishedName}], CONTINUING LOOP.", item.ObjectIdentifier.Identifier, item.ObjectIdentifier.ObjectSidString, item.ObjectIdentifier.DistinguishedName);

                        processedChanges.Add(new ObjectChangeResult
                        {
                            ActionType = item.ActionType,
                            Identifier = item.ObjectIdentifier,
                            OldIdentifier = item.OldObjectIdentifier,
                            Status = ObjectChangeStatus.Failure,
                            Exception = e
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // A failure outside the per-item handler, such as in building the property list or
                // resolving DNs, marks every filtered change as failed with the same exception.
                this._logger.Fatal(e, "PROCESSING OBJECTS AT ROOT LEVEL, EARLY RETURNING.");

                processedChanges.AddRange(addRemoveList.Select(item => new ObjectChangeResult
                {
                    ActionType = item.ActionType,
                    Identifier = item.ObjectIdentifier,
                    OldIdentifier = item.OldObjectIdentifier,
                    Status = ObjectChangeStatus.Failure,
                    Exception = e
                }));
            }

            return processedChanges;
        }

        /// <summary>
        /// Connects the repository to the mapped host, using the root DN derived from the given
        /// base DN rather than the base DN itself.
        /// </summary>
        public void Connect(HostDetails host, string baseDn)
        {
            var rootDn = DistinguishedNameHelper.GetRootDn(baseDn);

            this._objectsRepository.Connect(this._mapper.Map<DirectoryServicesHost>(host), rootDn);
        }

        /// <summary>
        /// Queries the repository under the search base with the member attribute and the single
        /// given DN as criteria, returning per result a map from property name to string values,
        /// including the fixed properties plus those requested.
        /// </summary>
        public IList<IDictionary<string, string[]>> GetMembers(FilterBase filter, string distinguishedName, IEnumerable<string> propertiesToSearch)
        {
            // PrimaryGroupToken is here to grab built in groups like domain users and comparing them to rid in primary group number on users.
            return this._objectsRepository.GetObjects(filter.SearchBase, new[] {X500Naming.DistinguishedName, X500Naming.CN, X500Naming.Member, X500Naming.ObjectSid, X500Naming.PrimaryGroupToken }
                .Union(propertiesToSearch).ToArray(), X500Naming.Member, new[] {distinguishedName});
        }

        /// <summary>
        /// Adds the member's resolved DN to the group's member attribute and commits; the group is
        /// loaded under the domain base, not the filter's search base.
        /// </summary>
        public void AddMemberToGroup(FilterBase filter, string groupDn, ObjectIdentifier memberIdentifier)
        {
            Log.Logger.Debug("ADDING MEMBER TO GROUP");

            // The member DN comes from the repository's own resolution of the identifier, not from
            // GetExistingDns.
            var memberDn = this._objectsRepository.GetMemberDn(filter, memberIdentifier);

            Log.Logger.Debug("MEMBER DN {@ar1}", memberDn);

            var group = this._objectsRepository.GetObject(filter.Domain.Base, X500Naming.DistinguishedName, new[] { X500Naming.Member }, groupDn);

            Log.Logger.Debug("GROUP BEING MODIFIED {@ar1}", group?.Path);

            group.AddPropertyValue(X500Naming.Member, memberDn);

            Log.Logger.Debug("COMMITTING GROUP CHANGE");

            // The added value is written to the directory only on this commit.
            group.CommitChanges();

            Log.Logger.Debug("GROUP MEMBER CHANGE COMPLETED");
        }

        /// <summary>
        /// Mirror of AddMemberToGroup: resolves the member DN, loads the group under the domain
        /// base, removes that DN from member and commits.
        /// </summary>
        public void RemoveMemberFromGroup(FilterBase filter, string groupDn, ObjectIdentifier memberIdentifier)
        {
            Log.Logger.Debug("REMOVING MEMBER FROM GROUP");

            var memberDn = this._objectsRepository.GetMemberDn(filter, memberIdentifier);

            Log.Logger.Debug("MEMBER DN {@ar1}", memberDn);

            var group = this._objectsRepository.GetObject(filter.Domain.Base, X500Naming.DistinguishedName, new[] {X500Naming.Member}, groupDn);

            Log.Logger.Debug("GROUP BEING MODIFIED {@ar1}", group?.Path);

            group.RemovePropertyValue(X500Naming.Member, memberDn);

            Log.Logger.Debug("COMMITTING GROUP CHANGE");

            group.CommitChanges();

            Log.Logger.Debug("GROUP MEMBER CHANGE COMPLETED");
        }

        /// <summary>
        /// Pass-through to the repository's member DN resolution, the same step both membership
        /// methods use.
        /// </summary>
        public string GetMemberDn(FilterBase filter, ObjectIdentifier memberIdentifier)
        {
            return this._objectsRepository.GetMemberDn(filter, memberIdentifier);
        }
    }
}
