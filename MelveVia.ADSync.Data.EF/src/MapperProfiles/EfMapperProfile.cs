/*
 * Declares AutoMapper mappings between API models and EF entity types, and hands each mapping to
 * its own converter class. ConvertUsing replaces member-by-member mapping, so all conversion logic
 * lives in those converters. Tail updates and queue records map in both directions, while change
 * values and Type map one way only.
 */
namespace MelveVia.ADSync.Data.EF.MapperProfiles;

using System;

using Api.Models;
using Api.Models.ChangeValues;
using Api.Values;

using AutoMapper;

using Converters;

using Models;

/// <summary>
/// AutoMapper converters for Entity Framework.
/// </summary>
/// <seealso href="https://automapper.org/"/>
/// <seealso cref="Profile"/>
public class EfMapperProfile : Profile
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EfMapperProfile"/> class.
    /// </summary>
    public EfMapperProfile()
    {
        CreateMap<ChangeValueBase, HashString>()
            .ConvertUsing<ChangeValueToHashStringConverter>();

        CreateMap<PreviousTailUpdateEntity, TailUpdate>()
            .ConvertUsing<PreviousTailUpdateEntityToTailUpdateConverter>();

        CreateMap<TailUpdate, PreviousTailUpdateEntity>()
            .ConvertUsing<TailUpdateToPreviousTailUpdateEntityConverter>();

        // Turns a CLR Type into the ChangeType value, the same type that ChangedIdentifierEntity
        // stores.
        CreateMap<Type, ChangeType>()
            .ConvertUsing<TypeToChangeTypeConverter>();

        CreateMap<QueueRecordEntity, QueueRecord>()
            .ConvertUsing<QueueRecordEntityToQueueRecordConverter>();

        CreateMap<QueueRecord, QueueRecordEntity>()
            .ConvertUsing<QueueRecordToQueueRecordEntityConverter>();
    }
}
