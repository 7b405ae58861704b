/*
 * Applies one group membership change to a directory entry by resolving the member's DN through
 * the scoped facade and adding it to or removing it from the entry's "member" values. The same
 * entry is returned. An add is skipped when the DN is already listed and a remove is skipped when
 * it is absent, so replaying a change leaves the entry as it was.
 */
using System;
using System.Linq;

using AutoMapper;

using JetBrains.Annotations;

using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.Framework.DirectoryServices.Api.Proxies;

namespace MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField
{
    internal class InboundMemberMappingFieldConverter
        : ITypeConverter<InboundMemberMappingFieldContext, IDirectoryEntryProxy>
    {
        #region Fields

        private readonly IScopedFacade scopedFacade;

        #endregion

        #region Constructors and Destructors

        public InboundMemberMappingFieldConverter(IScopedFacade facade)
        {
            scopedFacade = facade;
        }

        #endregion

        #region Methods

        public IDirectoryEntryProxy Convert(
                                            [NotNull] InboundMemberMappingFieldContext context,
                                            IDirectoryEntryProxy entry,
                                            ResolutionContext resolutionContext)
        {
            switch (context.MappingField.Field)
            {
                case GroupField.MemberAdd:
                    // The DN is resolved from the filter and the change's member identifier. The
                    // check below uses plain string equality, so a DN that differs only in letter
                    // case counts as a different value.
                    var addedMemberDn = scopedFacade.Objects.GetMemberDn(context.Filter, context.Change.MemberIdentifier);

                    // A missing member property is treated as an empty list, so the first member
                    // is added without reading any values.
                    if (!entry.HasProperty("member")
                        || entry.GetPropertyValues("member").All(j => j != addedMemberDn))
                    {
                        entry.AddPropertyValue("member", addedMemberDn);
                    }

                    break;

                case GroupField.MemberRemove:
                    var removedMemberDn = scopedFacade.Objects.GetMemberDn(context.Filter, context.Change.MemberIdentifier);

                    // Both conditions must hold, so an entry without a member property is returned
                    // untouched.
                    if (entry.HasProperty("member")
                        && entry.GetPropertyValues("member").Any(j => j == removedMemberDn))
                    {
                        entry.RemovePropertyValue("member", removedMemberDn);
                    }

                    break;

                default:
                    // Thrown for any GroupField value other than MemberAdd or MemberRemove. No
                    // change is made to the entry before the throw.
                    throw new ArgumentOutOfRangeException(paramName: "Group", message: "Not a supported field");
            }

            return entry;
        }

        #endregion
    }
}
