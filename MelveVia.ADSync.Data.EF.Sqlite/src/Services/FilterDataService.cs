/*
 * Saves and reloads changed identifiers, grouped by change type and filter id, as flat
 * ChangedIdentifierEntity rows in a repository. Restore reads the rows and nests them into
 * dictionaries. Store deletes the same rows, then writes one row per value, so each store replaces
 * the saved set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.ADSync.Data.EF.Sqlite.Repositories;
using MelveVia.Framework.Helpers;

namespace MelveVia.ADSync.Data.EF.Sqlite.Services
{
    public class FilterDataService : IFilterDataService
    {
        private readonly IChangedIdentifierRepository _changedIdentifierRepository;

        public FilterDataService(IChangedIdentifierRepository changedIdentifierRepository)
        {
            _changedIdentifierRepository = changedIdentifierRepository;
        }

        public async ValueTask<IDictionary<ChangeType, Dictionary<int, string[]>>> RestoreChangedIdentifiersAsync()
        {
            var changedIdentifiers =
                await _changedIdentifierRepository.GetAsync(_ => changeTypes.Contains(_.ChangeType));

            // For example, two rows with one change type, filter 3 and values a and b become one
            // entry that maps 3 to [a, b].
            return changedIdentifiers.GroupBy(_ => _.ChangeType).ToDictionary(_ => _.Key,
                _ => _.GroupBy(_ => _.FilterId).ToDictionary(_ => _.Key, _ => _.Select(_ => _.Value).ToArray()));
        }

        public async Task StoreChangedIdentifiersAsync(IDictionary<ChangeType, Dictionary<int, string[]>> changedIdentifiers)
        {
            var changedIdentifierEntities = await _changedIdentifierRepository.GetAsync(_ => changeTypes.Contains(_.ChangeType));
            // Old rows are deleted before new ones are added, so stored sets replace earlier ones
            // and are not merged.
            if (ArrayChecks.HasItems(changedIdentifierEntities))
            {
                await _changedIdentifierRepository.DeleteAsync(changedIdentifierEntities.Select(_ => _.ChangedIdentifierId).ToArray());
            }

            await _changedIdentifierRepository.AddManyAsync(changedIdentifiers.SelectMany(changeTypeGroup => changeTypeGroup.Value.SelectMany(filterGroup => filterGroup.Value.Select(value => new ChangedIdentifierEntity{ChangeType = changeTypeGroup.Key
                , FilterId = filterGroup.Key
                , Value = value}))).ToArray());
        }

        /// <summary>
        /// Built again on each access. It leaves out the enum's default value, so rows with that
        /// value are neither read nor deleted.
        /// </summary>
        private static ChangeType[] changeTypes => EnumHelper.GetEnumValues<ChangeType>().Where(_ => _ != default).ToArray();

    }
}
