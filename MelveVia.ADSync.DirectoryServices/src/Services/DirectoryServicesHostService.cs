/*
 * Checks whether each given directory host can be reached with its credentials and reports one
 * HostStatus per host. Each HostDetails is mapped by AutoMapper to a DirectoryServicesHost,
 * connected through the shared IHostRepository and tested. A failure is logged and turned into
 * Offline, IncorrectCredential or NotSpecified instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AutoMapper;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Models;
using Serilog;

namespace MelveVia.ADSync.DirectoryServices.Services
{
    internal class DirectoryServicesHostService : IHostService
    {
        private readonly IHostRepository _hostRepository;
        private readonly IMapper _mapper;
        private readonly ILogger _logger;

        public DirectoryServicesHostService(IHostRepository hostRepository, IMapper mapper, ILogger logger)
        {
            _hostRepository = hostRepository;
            _mapper = mapper;
            _logger = logger.ForContext<DirectoryServicesHostService>();
        }

        /// <summary>
        /// Connects to each host at its domain's base and tests it. A directory error is told apart
        /// by ComExceptionExtensions; any other failure leaves the status NotSpecified.
        /// </summary>
        public IDictionary<HostDetails, HostStatus> TestHosts(IEnumerable<HostDetails> hosts)
        {
            // Keyed by the HostDetails objects passed in. If a host is listed twice, Add throws,
            // and because the catch adds again, the ArgumentException leaves the method.
            var result = new Dictionary<HostDetails, HostStatus>();

            foreach (var host in hosts)
            {
                try
                {
                    // TestHost takes no host, so it tests whatever Connect has just set up; the
                    // two calls must stay in this order. A host whose Domain is null throws here
                    // and ends as NotSpecified.
                    _hostRepository.Connect(_mapper.Map<DirectoryServicesHost>(host), host.Domain.Base);
                    _hostRepository.TestHost();
                    result.Add(host, HostStatus.Online);
                }
                catch (Exception e)
                {
                    _logger.Warning(e, "Testing host {HostName} failed", host.HostName);

                    // Only a COMException is translated. Any other exception gives null, which
                    // matches no type pattern and so falls to NotSpecified.
                    result.Add(host, (e as COMException)?.ToException(host) switch
                    {
                        HostOfflineException => HostStatus.Offline,
                        HostCredentialsInvalidException => HostStatus.IncorrectCredential,
                        _ => HostStatus.NotSpecified
                    });
                }
            }

            return result;
        }
    }
}
