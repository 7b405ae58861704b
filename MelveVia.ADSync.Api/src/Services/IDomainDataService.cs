/*
 * Declares lookups of domain details: every domain as one array, or a single domain by its name.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Api.Services
{
    public interface IDomainDataService
    {
        ValueTask<DomainDetails[]> GetDomainsAsync();

        Task<DomainDetails> GetDomainAsync(string domainName);
    }
}
