/*
 * Reduces a batch of outbound change envelopes to only the fields whose values differ from the
 * last recorded state. It loads the stored field records for the batch's category and identifiers,
 * then compares each field's mapped hash with the stored hash. A field with no record or a
 * different hash is kept, and its hash and the current clock time are recorded. All other fields
 * are removed from their envelope, and envelopes left empty are dropped from the result.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.ADSync.Data.EF.Sqlite.Repositories;
using MelveVia.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Data.EF.Sqlite.Services
{
    public class ObjectDataService : IObjectDataService
    {
        private readonly IFieldChangedRepository _fieldChangedRepository;

        private readonly IMapper _mapper;

        public ObjectDataService(IFieldChangedRepository fieldChangedRepository, IMapper mapper)
        {
            _fieldChangedRepository = fieldChangedRepository;
            _mapper = mapper;
        }

        public async ValueTask<ChangeEnvelope<T>[]> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes)
            where T : Enum
        {
            // Delegates to the overload with no change identifiers.
            return await ProcessOutboundChangesAsync(changes, default);
        }

        public async ValueTask<ChangeEnvelope<T>[]> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes, Dictionary<Int32, String[]> changeIdentifiers)
            where T : Enum
        {
            var identifiers = changes.Select(v => v.ObjectIdentifier.Identifier!).ToArray();

            // The category is the string form of the ChangeType mapped from T, so records with the
            // same identifier under another category are never matched.
            var category = _mapper.Map<ChangeType>(typeof(T)).ToString();

            // The repository query narrows records by category and identifier, then in memory only
            // records whose field name appears as a key on an envelope with the same identifier
            // are kept.
            var fieldChanges = (await _fieldChangedRepository.GetAsync(v => v.Category == category && identifiers.Contains(v.Identifier)))
                .AsEnumerable()
                .Where(v => IsFieldChanged(v, changes))
                .ToArray();

            var updatedFieldChanges = new List<FieldChangedEntity>();

            var addedFieldChanges = new List<FieldChangedEntity>();

            foreach (var envelope in changes)
            {
                ProcessEnvelope(envelope, fieldChanges, updatedFieldChanges, addedFieldChanges, category, changeIdentifiers);
            }

            // New records are inserted before existing ones are updated, and the insert's return
            // value is discarded.
            _ = await _fieldChangedRepository.AddManyAsync(addedFieldChanges.ToArray());

            await _fieldChangedRepository.UpdateManyAsync(updatedFieldChanges.ToArray());

            // Envelopes whose fields were all unchanged now have no entries; for example, three
            // envelopes with one fully unchanged return two.
            return changes.Where(v => v.Envelopes.Any()).ToArray();
        }

        private void ProcessEnvelope<T>(ChangeEnvelope<T> envelope, FieldChangedEntity[] fieldChanges, List<FieldChangedEntity> updatedFieldChanges, List<FieldChangedEntity> addedFieldChanges, String category, Dictionary<Int32, String[]> changeIdentifiers)
            where T : Enum
        {
            // Collects only the new or changed fields and replaces the envelope's entries at the
            // end.
            var includeKeys = new Dictionary<T, ChangeValueEnvelope>();

            foreach (var value in envelope.Envelopes)
            {
                // Records are matched on identifier and on the field key's string form.
                var fieldChange = fieldChanges.FirstOrDefault(v => v.Identifier == envelope.ObjectIdentifier.Identifier && v.Field == value.Key.ToString());

                var hashString = _mapper.Map<HashString>(value.Value.ChangeValue)?.Value;

                // A field with no stored record is seen for the first time, so it is queued for
                // insert and always sent.
                if (fieldChange == default)
                {
                    addedFieldChanges.Add(new FieldChangedEntity
                    {
                        Identifier = envelope.ObjectIdentifier.Identifier!,
                        Field = value.Key.ToString(),
                        Hash = hashString!,
                        Category = category,
                        Changed = Clock.Now
                    });

                    includeKeys.Add(value.Key, value.Value);
                }
                else
                {
                    // Equal hashes mean the value is unchanged, so the field is dropped and its
                    // record is left as it is.
                    if (hashString != fieldChange.Hash)
                    {
                        fieldChange.Hash = hashString!;
                        fieldChange.Changed = Clock.Now;
                        updatedFieldChanges!.Add(fieldChange);

                        includeKeys.Add(value.Key, value.Value);
                    }
                }
            }

            // Mutates the caller's envelope in place.
            envelope.Envelopes = includeKeys;
        }

        /// <summary>
        /// True when any envelope has the same identifier and a key whose string form equals the
        /// record's field.
        /// </summary>
        private static Boolean IsFieldChanged<T>(FieldChangedEntity fieldChanged, ChangeEnvelope<T>[] dataEnvelopes)
            where T : Enum
            => dataEnvelopes
                .Any(v => fieldChanged.Identifier == v.ObjectIdentifier.Identifier && v.Envelopes.Any(v => v.Key.ToString() == fieldChanged.Field));
    }
}
