/*
 * Declares a host check that maps each given host to its reported availability status.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Facades
{
    public interface IHostFacade
    {
        IDictionary<HostDetails, HostStatus> TestHosts(IEnumerable<HostDetails> hosts);
    }
}
