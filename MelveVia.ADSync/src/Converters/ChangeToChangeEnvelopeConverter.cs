/*
 * AutoMapper type converter that copies a change's identifiers and action type onto an envelope,
 * and wraps each value in a ChangeValueEnvelope under the same key. An existing destination is
 * filled in place; otherwise a new envelope is created.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using AutoMapper;

namespace MelveVia.ADSync.Converters;

internal class ChangeToChangeEnvelopeConverter<T> : ITypeConverter<Change<T>, ChangeEnvelope<T>> where T : Enum
{
    public ChangeEnvelope<T> Convert(Change<T> source, ChangeEnvelope<T> destination, ResolutionContext context)
    {
        ChangeEnvelope<T> changeEnvelope = destination ?? new ChangeEnvelope<T>();
        changeEnvelope.ObjectIdentifier = source.ObjectIdentifier;
        changeEnvelope.OldObjectIdentifier = source.OldObjectIdentifier;
        changeEnvelope.Envelopes =
            source.Values.ToDictionary(
                kvp => kvp.Key,
                kvp => new ChangeValueEnvelope(kvp.Value, null));
        changeEnvelope.ActionType = source.ActionType;
        return changeEnvelope;
    }
}
