/*
 * Registers the AutoMapper conversions for the Manage side. Each map hands the whole conversion to
 * one converter through ConvertUsing, so no member-by-member mapping is configured here. The maps
 * fall into groups: encrypt and decrypt contexts to generic results; decrypted XML documents to
 * ManageRequest or ManageResponse; Manage actions, users, groups and options to API change,
 * password, domain, monitor and mapping types; and queue records in both directions. Callers pick
 * a path by the source and destination types they pass to the mapper.
 */
using System.Collections.Generic;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Converters;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.MapperProfiles
{
    public class ManageMapperProfile:Profile
    {

        public ManageMapperProfile()
        {


            // Open generic registrations: AutoMapper closes the converter over the same T as the
            // context and the result, so one line covers every payload type, e.g.
            // DecryptConversionContext<string> to GenericConversionResult<string>.
            CreateMap(typeof(DecryptConversionContext<>), typeof(GenericConversionResult<>)).ConvertUsing(typeof(DecryptConverter<>));
            CreateMap(typeof(EncryptConversionContext<>), typeof(GenericConversionResult<>)).ConvertUsing(typeof(EncryptConverter<>));
            
            // One converter type, closed over each target, turns the same XmlDocument context into
            // either a request object or a response object.
            CreateMap<DecryptXmlConversionContext, ManageRequest>().ConvertUsing<DecryptXmlConverter<ManageRequest>>();
            CreateMap<DecryptXmlConversionContext, ManageResponse>().ConvertUsing<DecryptXmlConverter<ManageResponse>>();

            CreateMap<ManageResponse, InboundChangesResult>().ConvertUsing<InboundChangesResultConverter>();
            CreateMap<ManageAction, IDictionary<UserField, ChangeValueBase>>().ConvertUsing<UserManageActionToChangeValuesConverter>();
            CreateMap<ManageAction, Change<UserField>>().ConvertUsing<UserManageActionToChangeConverter>();
            CreateMap<ManageAction, Change<UserField>>().ConvertUsing<UserManageActionToChangeConverter>();
            CreateMap<ManageAction, Password>().ConvertUsing<ManageActionToPasswordConverter>();
            CreateMap<ManageUser, List<VelocityItem>>().ConvertUsing<ManageUserToVelocityItemListConverter>();
            CreateMap<ManageNamedItem, List<VelocityItem>>().ConvertUsing<ManageNamedItemToVelocityItemListConverter>();
            CreateMap<ManageOptions, DomainDetails>().ConvertUsing<ManageOptionsToDomainDetailsConverter>();
            CreateMap<ManageOptions, MonitorOptions>().ConvertUsing<ManageOptionsToMonitorOptionsConverter>();
            CreateMap<ManageLdapOptions, List<MappingFieldBase<UserField>>>().ConvertUsing<ManageLdapOptionsToUserMappingFieldConverter>();
            CreateMap<List<ChangeEnvelope<GroupField>>, ManageGroupConversionResult>().ConvertUsing<ManageGroupConverter>();
            // The non-generic QueueRecord maps to a generic result, so T comes from the
            // destination type the caller asks for. The reverse map below takes T from the context
            // instead.
            CreateMap(typeof(QueueRecord), typeof(QueueRecordConversionResult<>)).ConvertUsing(typeof(QueueRecordConverter<>));
            CreateMap(typeof(QueueRecordConversionContext<>), typeof(QueueRecord)).ConvertUsing(typeof(QueueRecordConversionContextToQueueRecordConverter<>));
            CreateMap<ManageAction, Change<GroupField>>().ConvertUsing<GroupManageActionToChangeConverter>();
            CreateMap<ManageAction, IDictionary<GroupField, ChangeValueBase>>().ConvertUsing<GroupManageActionToChangeValuesConverter>();
            CreateMap<ManageGroupUpdate, List<VelocityItem>>().ConvertUsing<ManageGroupUpdateToVelocityItemListConverter>();

        }
    }
}
