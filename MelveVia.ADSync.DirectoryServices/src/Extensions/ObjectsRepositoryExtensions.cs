/*
 * Finds or creates the directory object a change targets, and resolves member references to
 * distinguished names. GetOrAddObject first uses a DN recorded from a previous partition.
 * Otherwise only a creation change may create the object, under the OU taken from the change's DN
 * or the domain base. The new object gets its classes, account control flags and identifier.
 * GetMemberDn tries an SID lookup and then a DN lookup, and throws ObjectNotFoundException when
 * neither finds the member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Util.Extensions;
using MelveVia.Framework.DirectoryServices.Api.Values;
using MelveVia.Framework.Extensions;
using Serilog;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class ObjectsRepositoryExtensions
    {
        /* Applies the specified configuration to ensure that a target object
         * exists and returns the target object.
         */
        internal static IDirectoryEntryProxy GetOrAddObject<T>(this IObjectsRepository repository, FilterBase filter, IDictionary<ChangeEnvelope<T>, string> dictionary, ChangeEnvelope<T> change, string[] attributesToLoad, ObjectClass objectClass, ILogger logger) where T : System.Enum
        {
            IDirectoryEntryProxy entry;
            string distinguishedName;

            // If object was moved in partition add from previous partition
            if (dictionary.TryGetValue(change, out distinguishedName))
            {
                // The recorded DN is loaded through the filter's search base with the caller's
                // attributes, so the returned entry has them cached.
                entry = repository.GetObject(filter.SearchBase, "distinguishedName", attributesToLoad, distinguishedName);
            }
            else
            {
                // Without a recorded DN, a change that is not a creation cannot be applied, so it
                // fails instead of creating an object.
                if (change.ActionType != Api.Values.ChangeActionType.Creation)
                {
                    logger.Warning("Previous Partition did not contain previous distinguished name {DistinguishedName}", change.ObjectIdentifier.DistinguishedName);
                    throw new ObjectNotFoundException(change.ObjectIdentifier);
                }

                try
                {
                    // GetOuBase drops the first RDN, so "CN=a,OU=b,DC=c" gives "OU=b,DC=c". An
                    // empty DN falls back to the domain base.
                    var objectOuBase = change.ObjectIdentifier.GetOuBase(filter.Domain.Base);

                    logger.Verbose("Calculated OU Base: {Base}", objectOuBase);

                    var newEntry = repository.AddObject($"CN={change.ObjectIdentifier.Name}", objectClass.PrimaryClass, objectOuBase, filter.AutoCreatePath);

                    newEntry.RefreshCache();

                    foreach (var additionalClass in objectClass.AdditionalClasses)
                    {
                        /* Do not specify the replace parameter to allow AD to properly
                         * attach classes next to existing classes like 'top'
                         */
                        newEntry.AddPropertyValue("objectClass", additionalClass);
                    }

                    /* Ensure that the objectClass value has been updated before
                     * overwriting the instance with a new one
                     */
                    newEntry.CommitChanges();
                    // The refresh after commit makes the read below return the DN of the stored
                    // object.
                    newEntry.RefreshCache();

                    distinguishedName = newEntry.GetPropertyValues("distinguishedName").FirstOrDefault();
                    // The object is loaded again through the repository so the returned entry
                    // carries attributesToLoad rather than only what creation cached.
                    entry = repository.GetObject(filter.SearchBase, "distinguishedName", attributesToLoad, distinguishedName);

                    // The account flags and the identifier field are written together and
                    // committed once, so the new object can be matched by its identifier.
                    entry.SetUserAccountControl(UserAccountControls.NormalAccount | UserAccountControls.PasswordNotRequired);
                    entry.TryClearProperty(filter.IdentifierField);
                    entry.AddPropertyValue(filter.IdentifierField, change.ObjectIdentifier.Identifier);
                    entry.CommitChanges();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "An exception occurred attempting to create a DistinguishedName match for {Name}", change.ObjectIdentifier.DistinguishedName);
                    // A bare throw rethrows the original exception with its stack trace after
                    // logging.
                    throw;
                }
            }

            return entry;
        }

        public static string GetMemberDn(this IObjectsRepository repository, FilterBase filter, ObjectIdentifier memberId)
        {
            var dn = string.Empty;

            // The SID lookup takes priority. The DN is used only when there is no SID or the SID
            // lookup returns nothing.
            if (memberId.ObjectSidString.IsNotNullOrEmpty())
            {
                dn = repository.GetExistingDnByObjectSid(filter.Domain.Base, memberId.ObjectSidString);
            }

            if (dn.IsNullOrEmpty() && memberId.DistinguishedName.IsNotNullOrEmpty())
            {
                dn = repository.GetExistingDnByDistinguishedName(filter.Domain.Base, memberId.DistinguishedName);
            }

            if (dn.IsNullOrEmpty())
            {
                throw new ObjectNotFoundException(memberId);
            }

            return dn;
        }
    }
}
