/*
 * Declares outbound processing of change envelopes, with results returned as an array. One
 * overload also takes identifier arrays keyed by integer, and the other takes none.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Services
{
    public interface IObjectDataService
    {
        ValueTask<ChangeEnvelope<T>[]> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes, Dictionary<int, string[]> changeIdentifiers) where T : Enum;
        ValueTask<ChangeEnvelope<T>[]> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes) where T : Enum;
    }
}
