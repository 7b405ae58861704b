using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF;
using MelveVia.ADSync.Data.EF.Converters;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.Framework.Cryptography.Api.Services;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class ChangeValueToHashStringConverter : ITypeConverter<ChangeValueBase, HashString>
    {
        private readonly IHashService _hashService;

        public ChangeValueToHashStringConverter(IHashService hashService)
        {
            _hashService = hashService;
        }

        public HashString Convert(ChangeValueBase source, HashString destination, ResolutionContext context)
        {
            // Generic change values are hashed from their ToString() text, while all other values
            // are passed to the hash service as objects. Both paths use SHA-512, so equal inputs
            // give equal HashString values.
            return source is GenericChangeValueBase
                ? new HashString
                    { Value = _hashService.GetHashString(source.ToString(), HashAlgorithmType.Sha512) }
                : new HashString
                    { Value = _hashService.GetHashString(source, HashAlgorithmType.Sha512) };
        }
    }
}

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class PreviousTailUpdateEntityToTailUpdateConverter : ITypeConverter<PreviousTailUpdateEntity, TailUpdate>
    {
        public TailUpdate Convert(PreviousTailUpdateEntity source, TailUpdate destination, ResolutionContext context)
        {
            // When a destination is supplied, it is filled in place. Enum.Parse throws if the
            // stored text is not a ChangeType member name.
            var tailUpdate = destination ?? new TailUpdate();
            tailUpdate.Source = source.Source;
            tailUpdate.Value = source.Value;
            tailUpdate.ClientField = source.ClientField;
            tailUpdate.ChangeType = Enum.Parse<ChangeType>(source.ChangeType);
            return tailUpdate;
        }
    }
}

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class QueueRecordEntityToQueueRecordConverter : ITypeConverter<QueueRecordEntity, QueueRecord>
    {
        public QueueRecord Convert(QueueRecordEntity source, QueueRecord destination, ResolutionContext context)
        {
            // When a destination is supplied, it is filled in place. The seven fields copied here
            // must match those in QueueRecordToQueueRecordEntityConverter so a round trip keeps
            // every value.
            var record = destination ?? new QueueRecord();
            record.Id = source.Id;
            record.ChangeId = source.ChangeId;
            record.Contents = source.Contents;
            record.ExecutionId = source.ExecutionId;
            record.PageId = source.PageId;
            record.RecordType = source.RecordType;
            record.SizeBytes = source.SizeBytes;

            return record;
        }
    }
}

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class QueueRecordToQueueRecordEntityConverter : ITypeConverter<QueueRecord, QueueRecordEntity>
    {
        public QueueRecordEntity Convert(QueueRecord source, QueueRecordEntity destination, ResolutionContext context)
        {
            // This mirrors QueueRecordEntityToQueueRecordConverter field for field. Any field
            // added to one converter needs adding to the other.
            var record = destination ?? new QueueRecordEntity();
            record.Id = source.Id;
            record.ChangeId = source.ChangeId;
            record.Contents = source.Contents;
            record.ExecutionId = source.ExecutionId;
            record.PageId = source.PageId;
            record.RecordType = source.RecordType;
            record.SizeBytes = source.SizeBytes;

            return record;
        }
    }
}

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class TailUpdateToPreviousTailUpdateEntityConverter : ITypeConverter<TailUpdate, PreviousTailUpdateEntity>
    {
        public PreviousTailUpdateEntity Convert(TailUpdate source, PreviousTailUpdateEntity destination,
            ResolutionContext context)
        {
            var entity = destination ?? new PreviousTailUpdateEntity();
            entity.Source = source.Source;
            entity.Value = source.Value;
            entity.ClientField = source.ClientField;
            // This stores the enum member name, which the reverse converter parses back. Renaming
            // a ChangeType member stops rows stored under the old name from loading.
            entity.ChangeType = source.ChangeType.ToString();
            return entity;
        }
    }
}

namespace MelveVia.ADSync.Data.EF.Converters
{
    /// <summary>
    /// AutoMapper resolves this from the field's Type, not from an instance.
    /// </summary>
    public class TypeToChangeTypeConverter : ITypeConverter<Type, ChangeType>
    {
        public ChangeType Convert(Type source, ChangeType destination, ResolutionContext context)
        {
            // This compares exact types, so a subclass of UserField or GroupField maps to NotSpecified.
            if (source == typeof(UserField))
                return ChangeType.User;
            return source == typeof(GroupField) ? ChangeType.Group : ChangeType.NotSpecified;
        }
    }
}
