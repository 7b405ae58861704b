using System.Threading.Tasks;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Values;

namespace MelveVia.ADSync.Manage.Strategies.Inbound
{
    /// <summary>
    /// Runs the actions whose type is in ActionTypes.
    /// </summary>
    internal interface IManageActionStrategy
    {
        ManageActionType[] ActionTypes { get; }

        ValueTask<ManageResult> ExecuteAsync(ManageAction manageAction);
    }
}
