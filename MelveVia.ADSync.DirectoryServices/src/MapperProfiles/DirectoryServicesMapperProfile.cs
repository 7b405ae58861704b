/*
 * Registers the directory-service AutoMapper maps, each handing the whole conversion to one
 * converter class. Maps on generic types are registered open, and AutoMapper closes the converter
 * with the concrete type argument at map time. Inbound contexts map to a directory entry proxy,
 * account-name contexts map to an AccountNameResult, and outbound contexts map to a
 * ChangeValueEnvelope.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Converters;
using MelveVia.ADSync.DirectoryServices.Converters.AccountName;
using MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField;
using MelveVia.ADSync.DirectoryServices.Converters.Outbound.MappingField;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Proxies;

namespace MelveVia.ADSync.DirectoryServices.MapperProfiles
{
    /// <summary>
    /// One map per converter registered by AddDirectoryServices.
    /// </summary>
    internal class DirectoryServicesMapperProfile : Profile
    {
        public DirectoryServicesMapperProfile()
        {
            // Hosts convert in both directions, each direction with its own converter.
            CreateMap<HostDetails, DirectoryServicesHost>().ConvertUsing<HostDetailsToDirectoryServicesHostConverter>();
            CreateMap<DirectoryServicesHost, HostDetails>().ConvertUsing<DirectoryServicesHostToHostDetailsConverter>();
            CreateMap<ObjectClassArray, DirectoryItemTypes>().ConvertUsing<ObjectClassArrayToDirectoryItemTypeConverter>();
            // For example, mapping a Filter<UserField> to ObjectClass uses
            // FilterToObjectClassConverter<UserField>.
            CreateMap(typeof(Filter<>), typeof(ObjectClass)).ConvertUsing(typeof(FilterToObjectClassConverter<>));
            // Turns a binary SID into its ObjectSidString form.
            CreateMap<byte[], ObjectSidString>().ConvertUsing<ObjectSidStringConverter>();

            CreateMap(typeof(InboundMappingContext<>), typeof(IDirectoryEntryProxy)).ConvertUsing(typeof(InboundMappingFieldConverter<>));
            CreateMap(typeof(InboundVelocityMappingContext<>), typeof(IDirectoryEntryProxy)).ConvertUsing(typeof(InboundVelocityMappingFieldConverter<>));
            CreateMap<InboundPasswordMappingFieldContext, IDirectoryEntryProxy>().ConvertUsing<InboundPasswordMappingFieldConverter>();
            CreateMap<InboundMemberMappingFieldContext, IDirectoryEntryProxy>().ConvertUsing<InboundMemberMappingFieldConverter>();

            // The generation type in the closed context picks the converter: a context over
            // TruncatedAccountNameGeneration goes to TruncatedAccountNameConverter. A new
            // generation type therefore needs its own map here.
            CreateMap<AccountNameMappingContext<ShortAccountNameGeneration>, AccountNameResult>().ConvertUsing<ShortAccountNameConverter>();
            CreateMap<AccountNameMappingContext<TruncatedAccountNameGeneration>, AccountNameResult>().ConvertUsing<TruncatedAccountNameConverter>();
            CreateMap<AccountNameMappingContext<TruncatedDelimitedAccountNameGeneration>, AccountNameResult>().ConvertUsing<TruncatedDelimitedAccountNameConverter>();

            CreateMap(typeof(OutboundMappingContext<>), typeof(ChangeValueEnvelope)).ConvertUsing(typeof(OutboundMappingFieldConverter<>));
            CreateMap(typeof(OutboundLookupMappingContext<>), typeof(ChangeValueEnvelope)).ConvertUsing(typeof(OutboundLookupMappingFieldConverter<>));
            // Member lookup gets a closed, non-generic map, because its context is fixed to the
            // group mapping field.
            CreateMap<OutboundMemberLookupMappingContext, ChangeValueEnvelope>().ConvertUsing<OutboundMemberLookupMappingFieldConverter>();
        }
    }
}
