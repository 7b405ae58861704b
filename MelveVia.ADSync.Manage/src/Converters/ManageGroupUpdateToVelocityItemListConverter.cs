/*
 * Builds the key/value items for a group update. In order, it adds the default domain base from
 * the monitor options, the whole update object, and the name, description and mail, using key
 * constants from NomenclatureConstants. It then logs every item at verbose level.
 */
using System.Collections.Generic;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.Framework.Extensions;
using Microsoft.Extensions.Options;
using Serilog;
using static MelveVia.ADSync.Core.Constants.NomenclatureConstants;
using static MelveVia.ADSync.Core.Constants.ValidationMessages;


namespace MelveVia.ADSync.Manage.Converters
{
    class ManageGroupUpdateToVelocityItemListConverter : ITypeConverter<ManageGroupUpdate, List<VelocityItem>>
    {
        private readonly IOptions<MonitorOptions> _monitorOptions;
        private readonly ILogger _log;

        public ManageGroupUpdateToVelocityItemListConverter(IOptions<MonitorOptions> monitorOptions, ILogger log)
        {
            _monitorOptions = monitorOptions;
            _log = log;
        }

        public List<VelocityItem> Convert(ManageGroupUpdate source, List<VelocityItem> destination, ResolutionContext context)
        {
            var items = destination ?? new List<VelocityItem>();

            // This throws if DefaultDomain was never set on the options.
            items.AddObject(domainBase,
                _monitorOptions.Value.DefaultDomain.Base);

            items.AddObject(manageGroupUpdate,
                source);

            items.AddObject(name,
                source.Name);

            items.AddObject(description, 
                source.Description);

            items.AddObject(mail, 
                source.Mail);

            // The loop logs the whole list, so items that were already in a supplied destination
            // are logged again along with the new ones.
            foreach (var item in items)
            {
                _log.Verbose(string.Format(discoveredAttribute, item.Key, item.Value));
            }


            return items;
        }
    }
}
