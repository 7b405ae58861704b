/*
 * Handles ClearDataCache manage actions by asking the injected data cache service to clear its
 * cache, then reporting the outcome as a success or failure code.
 */
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Values;
using Serilog;
using System;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Manage.Strategies.Inbound
{
    internal class ClearDataCacheStrategy : IManageActionStrategy
    {
        private readonly IDataCacheService _dataCacheService;

        public ClearDataCacheStrategy(IDataCacheService dataCacheService) => _dataCacheService = dataCacheService;

        public ManageActionType[] ActionTypes => new[] { ManageActionType.ClearDataCache };

        public async ValueTask<ManageResult> ExecuteAsync(ManageAction manageAction)
        {
            try
            {
                // With no cache service the action does nothing and still reports success.
                if (_dataCacheService is not null)
                    await _dataCacheService.ClearCacheAsync();
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a failure result instead of propagating
                // to the caller.
                Log.Error(ex, "Failed to clear data cache");

                return new ManageResult { Code = Constants.CODE_FAILURE };
            }

            return new ManageResult { Code = Constants.CODE_SUCCESS };
        }
    }
}
