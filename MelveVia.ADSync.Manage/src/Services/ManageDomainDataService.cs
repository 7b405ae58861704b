namespace MelveVia.ADSync.Manage.Services
{
    using MelveVia.ADSync.Api.Models;
    using MelveVia.ADSync.Api.Services;
    using Microsoft.Extensions.Options;
    using System.Threading.Tasks;

    /// <summary>
    /// Class which provides an interface to domain configurations
    /// </summary>
    internal class ManageDomainDataService : IDomainDataService
    {
        private readonly IOptions<MonitorOptions> monitorOptions;

        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageDomainDataService"/>
        /// </summary>
        public ManageDomainDataService(
            IOptions<MonitorOptions> monitorOptions)
        {
            this.monitorOptions = monitorOptions;
        }

        /// <summary>
        /// Gets a domain based on its domain name (which must exist in monitor options configuration)
        /// </summary>
        /// <param name="domainName">The name of the domain</param>
        /// <returns>Returns domain details</returns>
        public Task<DomainDetails> GetDomainAsync(string domainName)
        {
            // Only the configured default domain is recognised; any other name, including null
            // when the default has a name, yields null rather than an exception.
            return Task.FromResult(this.monitorOptions.Value.DefaultDomain.Name == domainName ? this.monitorOptions.Value.DefaultDomain : null);
        }

        /// <summary>
        /// Gets the set of domains supported by the Manage API
        /// </summary>
        /// <returns>Returns an array of domain details</returns>
        public ValueTask<DomainDetails[]> GetDomainsAsync()
        {
            // Always exactly one entry, the default domain, even when it is null.
            return new ValueTask<DomainDetails[]>(new DomainDetails[]
            {
                this.monitorOptions.Value.DefaultDomain
            });
        }
    }
}
