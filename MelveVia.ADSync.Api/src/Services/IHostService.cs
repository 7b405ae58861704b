/*
 * Declares a contract that tests a collection of hosts and returns a status for each host.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Services
{
    public interface IHostService
    {
        IDictionary<HostDetails, HostStatus> TestHosts(IEnumerable<HostDetails> hosts);
    }
}
