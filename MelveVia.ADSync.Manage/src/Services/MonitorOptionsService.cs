/*
 * Adapts the connector's ManageOptions into the IOptions<MonitorOptions> shape by mapping them
 * with AutoMapper on first access.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using Microsoft.Extensions.Options;

namespace MelveVia.ADSync.Manage.Services
{
    /// <summary>
    /// Monitor options converted from the options file, once per instance.
    /// </summary>
    internal class MonitorOptionsService : IOptions<MonitorOptions>
    {
        private readonly IMapper mapper;
        private readonly IManageOptionsService manageOptionsService;
        private MonitorOptions value;

        public MonitorOptionsService(IMapper mapper, IManageOptionsService manageOptionsService)
        {
            this.mapper = mapper;
            this.manageOptionsService = manageOptionsService;
        }

        /// <summary>
        /// ??= maps only while value is null, so later changes to the ManageOptions are not seen by
        /// this instance.
        /// </summary>
        public MonitorOptions Value => value ??= mapper.Map<MonitorOptions>(manageOptionsService.Value);
    }
}
