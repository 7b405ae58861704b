/*
 * Declares the asynchronous store of tail updates: adding them, and checking out those for one
 * client field across several sources.
 */
using MelveVia.ADSync.Api.Models;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Facades
{
    public interface IDataCacheFacade
    {
        Task<TailUpdate[]> CheckoutPreviousTailUpdatesAsync(string clientField, string[] sources);
        Task AddPreviousTailUpdatesAsync(TailUpdate[] tailUpdates);
    }
}
