/*
 * Applies one inbound change to a directory entry proxy. The mapping field's runtime type picks a
 * specific context (password, velocity or member), and the mapper then maps that context onto the
 * same proxy. The proxy passed in is always the one returned, and field types matching no case
 * leave it untouched.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using System;

namespace MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField
{
    /// <summary>
    /// TField is the field enum carried by the inbound context and by velocity mapping fields.
    /// </summary>
    internal class InboundMappingFieldConverter<TField> : ITypeConverter<InboundMappingContext<TField>, IDirectoryEntryProxy> where TField : Enum
    {
        private readonly IMapper _mapper;
        private readonly IVelocityLdapService _velocityLdapService;

        public InboundMappingFieldConverter(IMapper mapper, IVelocityLdapService velocityLdapService)
        {
            _mapper = mapper;
            _velocityLdapService = velocityLdapService;
        }

        public IDirectoryEntryProxy Convert(InboundMappingContext<TField> source, IDirectoryEntryProxy destination, ResolutionContext context)
        {
            var field = source.MappingField;
            // The first case matching the runtime type wins.
            switch (field)
            {
                // Change is cast with as, so a change that is not a PasswordChangeValue reaches
                // the password mapping as null.
                case PasswordMappingField passwordMappingField:
                {
                    var passwordContext = new InboundPasswordMappingFieldContext()
                    {
                        MappingField = passwordMappingField,
                        Change = source.Change as PasswordChangeValue,
                        Filter = source.Filter,
                    };
                    // Maps onto the existing proxy instead of creating a new object; the mapper's
                    // return value is not used.
                    _mapper.Map(passwordContext, destination);
                    break;
                }
                case VelocityMappingField<TField> velocityMappingField:
                    AddVelocityContext(source, velocityMappingField, destination);
                    break;
                // As with passwords, a change that is not a MemberChangeValue is passed on as
                // null.
                case MemberMappingField memberMappingField:
                    {
                        var memberContext = new InboundMemberMappingFieldContext()
                        {
                            Filter = source.Filter,
                            MappingField = memberMappingField,
                            Change = source.Change as MemberChangeValue,
                        };
                        _mapper.Map(memberContext, destination);
                        break;
                    }
            }

            return destination;
        }

        /// <summary>
        /// SetDomain runs before the service is placed in the context, so the velocity mapping
        /// works against the filter's domain; a non-velocity change value arrives as a null
        /// ChangeValue.
        /// </summary>
        private void AddVelocityContext(InboundMappingContext<TField> source, VelocityMappingField<TField> mappingField, IDirectoryEntryProxy destination)
        {
            _velocityLdapService.SetDomain(source.Filter.Domain);
            var velocityContext = new InboundVelocityMappingContext<TField>()
            {
                ChangeValue = source.Change as VelocityChangeValue,
                MappingField = mappingField,
                LdapService = _velocityLdapService,
                Filter = source.Filter
            };

            _mapper.Map(velocityContext, destination);
        }
    }
}
