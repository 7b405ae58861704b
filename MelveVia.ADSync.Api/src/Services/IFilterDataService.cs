/*
 * Declares storing and restoring changed identifiers grouped by change type and then by integer
 * key; IObjectFacade repeats this same pair of signatures.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Services
{
    public interface IFilterDataService
    {
        ValueTask<IDictionary<ChangeType, Dictionary<int, string[]>>> RestoreChangedIdentifiersAsync();

        Task StoreChangedIdentifiersAsync(IDictionary<ChangeType, Dictionary<int, string[]>> changedIdentifiers);
    }
}
