/*
 * Declares one asynchronous call that returns an array of domain details.
 */
using MelveVia.ADSync.Api.Models;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Facades
{
    public interface IDomainFacade
    {
        Task<DomainDetails[]> GetDomainsAsync();
    }
}
