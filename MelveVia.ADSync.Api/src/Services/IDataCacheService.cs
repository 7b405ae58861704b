/*
 * Declares a tail-update cache: add updates, check out earlier ones by client field and sources,
 * or clear it.
 */
using MelveVia.ADSync.Api.Models;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Services
{
    public interface IDataCacheService
    {
        Task<TailUpdate[]> CheckoutPreviousTailUpdatesAsync(string clientField, string[] sources);
        Task AddPreviousTailUpdatesAsync(TailUpdate[] tailUpdates);
        Task ClearCacheAsync();
    }
}
