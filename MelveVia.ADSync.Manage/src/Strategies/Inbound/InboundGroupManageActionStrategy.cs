/*
 * Turns one group action into an inbound change command for a single group, runs it through the
 * inbound change handler, and reports the outcome as a ManageResult carrying an HTTP status code
 * and a message. The mapper builds the group change, and the command carries it together with the
 * monitor options and the requested return attributes. The handler is called only when the change
 * identifies a group; otherwise the result is a 500. Exceptions are caught and returned as a 500
 * with the exception message, so callers get a result rather than an exception.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Helpers;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Values;
using MelveVia.Framework.Api.Commands;
using MelveVia.Framework.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using ObjectIdentifier = MelveVia.ADSync.Api.Models.ObjectIdentifier;

namespace MelveVia.ADSync.Manage.Strategies.Inbound
{
    internal class InboundGroupManageActionStrategy : IManageActionStrategy
    {
        private readonly IMapper mapper;
        private readonly IInboundChangeCommandHandler inboundChangeCommandHandler;
        private readonly IOptions<MonitorOptions> monitorOptions;
        private readonly ILogger logger;

        public InboundGroupManageActionStrategy(
            IMapper mapper,
            IInboundChangeCommandHandler inboundChangeCommandHandler,
            IOptions<MonitorOptions> monitorOptions,
            ILogger logger)
        {
            this.mapper = mapper;
            this.inboundChangeCommandHandler = inboundChangeCommandHandler;
            this.monitorOptions = monitorOptions;
            // The logger is scoped to this class with ForContext, so entries written through this
            // field carry it as their source context.
            this.logger = logger.ForContext<InboundGroupManageActionStrategy>();
        }

        /// <summary>
        /// The three group action types this strategy declares it handles; a new array is built on
        /// each access.
        /// </summary>
        public ManageActionType[] ActionTypes => new[] { ManageActionType.GroupUpdate, ManageActionType.GroupMemberAdd, ManageActionType.GroupMemberRemove };

        public async ValueTask<ManageResult> ExecuteAsync(ManageAction manageAction)
        {
            var value = new ManageResult();

            try
            {
                // The group identifier checked below comes entirely from this mapping of the
                // action.
                var change = mapper.Map<Change<GroupField>>(manageAction);


                // ReturnAttributes holds the Value of each requested return value, and Source
                // records the runtime type of this strategy.
                var command = new InboundChangeCommand
                {
                    Source = this.GetType(),
                    Groups = new[] { change },
                    MonitorOptions = monitorOptions.Value,
                    ReturnAttributes = manageAction.ReturnValues.Select(r => r.Value).ToArray()
                };

                InboundChangeCommandResult result = null;
                // A group counts as identified if it has a non-empty distinguished name, a
                // non-empty SID string or a non-empty SID collection; "is true" makes a null
                // ObjectSid count as absent. For example, an empty name, an empty SID string and a
                // null ObjectSid skip the handler, so result stays null and the action ends as a
                // 500.
                if (change.ObjectIdentifier.DistinguishedName.IsNotNullOrEmpty() || change.ObjectIdentifier.ObjectSidString.IsNotNullOrEmpty() || change.ObjectIdentifier.ObjectSid?.Any() is true)
                {
                    Log.Logger.Debug("Executing action for group.");
                    result = await inboundChangeCommandHandler.ExecuteAsync(command);
                }
                else
                {
                    Log.Logger.Debug($"Command executed, but there is no group to act on.");
                }


                if (result != null)
                {
                    // Only group results are inspected, and a single Failure entry fails the whole
                    // action; with no failures, including when there are no entries at all, the
                    // action succeeds.
                    var failures = result.ObjectChangeResults[ChangeType.Group].Where(or => or.Status == ObjectChangeStatus.Failure).ToArray();
                    if (!failures.Any())
                    {
                        value.Code = StatusCodes.Status200OK;
                        value.Message = $"Successfully handled create event.";
                        logger.Verbose("Retrieving returned values.");
                        // The handler's return values are turned into name/value pairs for the
                        // group Id taken from the action.
                        value.NameValues = manageAction.ToResultNameValues(result.ReturnValues, ChangeType.Group, manageAction.GroupIdentifier.Id);
                    }
                    else
                    {
                        value.Code = StatusCodes.Status500InternalServerError;
                        // The failure message is built from the failed entries only.
                        value.Message = FailureMessageHelper.CreateFailureMessage(failures);
                        Log.Logger.Debug("Failed to handle event, '{Message}'.", value.Message);
                    }
                }
                else
                {
                    value.Code = StatusCodes.Status500InternalServerError;
                    value.Message = $"Failed to handle event.";
                }
            }
            catch (Exception e)
            {
                // This catch covers mapping, building the command, the handler call and reading
                // its results.
                logger.Error(e, "Failed to handled action.");

                value.Code = StatusCodes.Status500InternalServerError;
                value.Message = e.Message;
            }

            return value;
        }
    }
}
