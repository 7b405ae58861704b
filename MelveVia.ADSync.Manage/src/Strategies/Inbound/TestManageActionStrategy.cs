/*
 * Answers a Test action by collecting the host details of every domain the scoped facade returns,
 * testing those hosts, and reducing their statuses to one HTTP status code. No exception handling
 * is done here, so failures from the facade reach the caller.
 */
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Values;
using MelveVia.ADSync.Util.Extensions;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Manage.Strategies.Inbound
{
    internal class TestManageActionStrategy : IManageActionStrategy
    {
        private readonly IScopedFacade scopedFacade;

        public TestManageActionStrategy(IScopedFacade scopedFacade)
        {
            this.scopedFacade = scopedFacade;
        }

        public ManageActionType[] ActionTypes => new[] { ManageActionType.Test };

        /// <summary>
        /// The action's contents are ignored; only the host checks decide the result.
        /// </summary>
        public async ValueTask<ManageResult> ExecuteAsync(ManageAction _)
        {
            var domains = await scopedFacade.Domains.GetDomainsAsync();
            // Each domain is expanded into its hosts, and the hosts of all domains are combined
            // into one array.
            var hosts = domains.SelectMany(DomainDetailsExtensions.GetHostDetails).ToArray();

            var results = scopedFacade.Hosts.TestHosts(hosts);

            return new ManageResult
            {
                Code = GetCode(results)
            };
    
        }

        /// <summary>
        /// If all hosts are online the code is 200, if at least one is online it is 207, and if
        /// none is online it is 500. For example, three hosts with two online give 207; an empty
        /// result set gives 200, because All is true when there are no elements.
        /// </summary>
        private static int GetCode(IDictionary<HostDetails, HostStatus> results)
        {
            if (results.All(r => r.Value == HostStatus.Online))
                return StatusCodes.Status200OK;

            if (results.Any(r => r.Value == HostStatus.Online))
                return StatusCodes.Status207MultiStatus;

            return StatusCodes.Status500InternalServerError;
        }
    }
}
