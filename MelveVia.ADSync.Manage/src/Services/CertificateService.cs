/*
 * Fetches the service's public certificates over HTTP, taking the certificate URL and primary
 * domain from the Manage section of the injected monitor options and deserializing the JSON array
 * reply into PublicCertificate objects.
 */
namespace MelveVia.ADSync.Manage.Services
{
    using MelveVia.ADSync.Api.Models;
    using MelveVia.ADSync.Manage.Models;
    using Microsoft.Extensions.Options;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;

    /// <summary>
    /// Class provides an interface to handling certificates
    /// </summary>
    internal class CertificateService : ICertificateService
    {
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IOptions<MonitorOptions> monitorOptions;

        /// <summary>
        /// Instantiates new classs instance of <see cref="CertificateService"/>
        /// </summary>
        public CertificateService(
            IHttpClientFactory httpClientFactory,
            IOptions<MonitorOptions> monitorOptions)
        {
            this.httpClientFactory = httpClientFactory;
            this.monitorOptions = monitorOptions;
        }

        /// <summary>
        /// Gets the service's public certificates
        /// </summary>
        public async ValueTask<IEnumerable<PublicCertificate>> GetPublicCertsAsync()
        {
            HttpClient client = this.httpClientFactory.CreateClient();
            // The domain is appended unescaped after ?serviceName=, so a CertUrl of X and a domain
            // of corp give X?serviceName=corp.
            Uri certsUrl = new Uri(this.monitorOptions.Value.Manage.CertUrl + @"?serviceName=" + this.monitorOptions.Value.Manage.PrimaryDomain);
            // A non-success status or malformed JSON surfaces as an exception from
            // GetFromJsonAsync, while a JSON null body returns null.
            return await client.GetFromJsonAsync<PublicCertificate[]>(certsUrl);
        }
    }
}
