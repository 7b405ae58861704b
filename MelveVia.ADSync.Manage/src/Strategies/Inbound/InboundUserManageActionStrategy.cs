/*
 * Runs one user action as an inbound change command for a single user and converts the handler's
 * outcome into a ManageResult with an HTTP status code. The action is mapped to a user change,
 * wrapped with the monitor options and the requested return attributes, and sent to the inbound
 * change handler. The handler is called only when the change has a distinguished name; otherwise
 * the result is a 500. Any exception becomes a 500 whose message is the exception message.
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

namespace MelveVia.ADSync.Manage.Strategies.Inbound
{
    internal class InboundUserManageActionStrategy : IManageActionStrategy
    {
        private readonly IMapper mapper;
        private readonly IInboundChangeCommandHandler inboundChangeCommandHandler;
        private readonly IOptions<MonitorOptions> monitorOptions;
        private readonly ILogger logger;

        public InboundUserManageActionStrategy(
            IMapper mapper,
            IInboundChangeCommandHandler inboundChangeCommandHandler,
            IOptions<MonitorOptions> monitorOptions,
            ILogger logger)
        {
            this.mapper = mapper;
            this.inboundChangeCommandHandler = inboundChangeCommandHandler;
            this.monitorOptions = monitorOptions;
            // Entries written through this logger carry this class as their source context.
            this.logger = logger.ForContext<InboundUserManageActionStrategy>();
        }

        /// <summary>
        /// The six user action types this strategy declares it handles; a new array is built on
        /// each access.
        /// </summary>
        public ManageActionType[] ActionTypes => new[] { ManageActionType.UserCreation, ManageActionType.UserDeletion, ManageActionType.UserMove, ManageActionType.UserPassword, ManageActionType.UserRename, ManageActionType.UserUpdate };

        public async ValueTask<ManageResult> ExecuteAsync(ManageAction manageAction)
        {
            var value = new ManageResult();

            try
            {
                var change = mapper.Map<Change<UserField>>(manageAction);

                // ReturnAttributes lists the Value of each requested return value, which the
                // handler's ReturnValues are later read against.
                var command = new InboundChangeCommand
                {
                    Source = this.GetType(),
                    Users = new[] { change },
                    MonitorOptions = monitorOptions.Value,
                    ReturnAttributes = manageAction.ReturnValues.Select(r => r.Value).ToArray()
                };

                InboundChangeCommandResult result = null;

                // Users are identified by distinguished name alone, so a change that has only a
                // SID never reaches the handler and ends as a 500 "Failed to handle event."
                if (change.ObjectIdentifier.DistinguishedName.IsNotNullOrEmpty())
                {
                    result = await inboundChangeCommandHandler.ExecuteAsync(command);
                }

                if (result != null)
                {
                    // Any user entry with Failure status makes the action a 500; no failures,
                    // including no entries at all, gives a 200.
                    var failures = result.ObjectChangeResults[ChangeType.User].Where(or => or.Status == ObjectChangeStatus.Failure).ToArray();
                    if (!failures.Any())
                    {
                        value.Code = StatusCodes.Status200OK;
                        value.Message = $"Successfully handled create event.";
                        logger.Verbose("Retrieving returned values.");
                        // The returned values are turned into name/value pairs for the user Id
                        // taken from the action.
                        value.NameValues = manageAction.ToResultNameValues(result.ReturnValues, ChangeType.User, manageAction.User.Id);
                    }
                    else
                    {
                        value.Code = StatusCodes.Status500InternalServerError;
                        value.Message = FailureMessageHelper.CreateFailureMessage(failures);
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
                // This catch covers mapping, the handler call and reading its results.
                logger.Error(e, "Failed to handled action.");

                value.Code = StatusCodes.Status500InternalServerError;
                value.Message = e.Message;
            }

            return value;
        }
    }
}
