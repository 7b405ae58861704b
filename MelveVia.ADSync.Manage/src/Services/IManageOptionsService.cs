/*
 * Exposes ManageOptions through Value; MonitorOptionsService maps its monitor options from it.
 */
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IManageOptionsService
    {
        ManageOptions Value { get; }
    }
}
