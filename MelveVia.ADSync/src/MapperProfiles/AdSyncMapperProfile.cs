/*
 * Registers AutoMapper maps from Change<T> to ChangeEnvelope<T> for user and group fields, each
 * built by ChangeToChangeEnvelopeConverter<T> rather than member by member.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Converters;

namespace MelveVia.ADSync.MapperProfiles;

internal class AdSyncMapperProfile : Profile
{
    public AdSyncMapperProfile()
    {
        CreateMap<Change<UserField>, ChangeEnvelope<UserField>>().ConvertUsing<ChangeToChangeEnvelopeConverter<UserField>>();
        CreateMap<Change<GroupField>, ChangeEnvelope<GroupField>>().ConvertUsing<ChangeToChangeEnvelopeConverter<GroupField>>();
    }
}
