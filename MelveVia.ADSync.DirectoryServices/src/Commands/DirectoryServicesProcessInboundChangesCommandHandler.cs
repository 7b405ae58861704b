using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.DirectoryServices.Extensions;
using AutoMapper;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.DirectoryServices.Commands
{
    internal class DirectoryServicesProcessInboundChangesCommandHandler<T> : Api.Commands.IProcessInboundChangesCommandHandler<T>
    where T : Enum
    {
        private readonly IMapper _mapper;
        private readonly IObjectService _objectService;
        private readonly ILogger _logger;

        public DirectoryServicesProcessInboundChangesCommandHandler(IMapper mapper, IObjectService objectService, ILogger logger)
        {
            _mapper = mapper;
            _logger = logger;
            _objectService = objectService;
        }

        public ValueTask<ProcessInboundChangesCommandResult> ExecuteAsync(ProcessInboundChangesCommand<T> command)
        {
            ProcessInboundChangesCommandResult result = new ProcessInboundChangesCommandResult();
            // Without LDAP, nothing connects and the empty result goes back with no change
            // results.
            if (!command.Host.Domain.UseLdap)
            {
                Serilog.Log.Logger.Information($"Ldap is not used. Returning empty result.");
                return ValueTask.FromResult(result);
            }
            // A change set that was never given (no groups on a user action) goes on as an empty one.
            command.Changes ??= [];
            try
            {
                // Mapped once and shared by every step, so all steps match the same object class.
                ObjectClass objectClass = _mapper.Map<ObjectClass>(command.Filter);
                Log.Logger.Debug($"Connecting to host {command.Host.Domain.TargetHostName}");
                _objectService.Connect(command.Host, command.Filter.Domain.Base);
                Log.Logger.Debug($"Connected successfully");

                // Rename runs first, on the full change list, before any failure can exist.
                result.ObjectChangeResults.AddRange(_objectService.RenameObjects(objectClass, command.Changes, command.Filter));
                Log.Logger.Debug($"Rename finished");
                //move
                result.ObjectChangeResults.AddRange(_objectService.MoveObjects(objectClass, GetSafeChanges(command, result), command.Filter));
                Log.Logger.Debug($"Move finished");
                //mods
                result.ObjectChangeResults.AddRange(_objectService.AddOrUpdateObjects(objectClass, GetSafeChanges(command, result), command.Filter, command.MappingFields));
                Log.Logger.Debug($"Mods finished");
                //delete
                result.ObjectChangeResults.AddRange(_objectService.DeleteObjects(objectClass, GetSafeChanges(command, result), command.Filter));
                Log.Logger.Debug($"Delete finished");
                // Return values are read only for objects with no failed step, so a failed object
                // gets no attribute values.
                result.ReturnAttributes = _objectService.GetReturnValues(objectClass, GetSafeChanges(command, result), command.Filter, command.ReturnAttributes);
            }
            catch (COMException e)
            {
                _logger.Error(e, $"Unhandled error occurred");
                // Directory errors are logged and then translated with the host attached.
                e.HandleAsDirectoryServicesException(command.Host);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Unhandled error occurred");
                //handle all other exceptions here
                throw;
            }

            return ValueTask.FromResult(result);
        }

        /// <summary>
        /// Filters against every result gathered so far, so an object that failed in any earlier
        /// step is left out of all later steps. It is called again before each step because each
        /// step can add new failures. Cost grows with changes times results.
        /// </summary>
        private static ChangeEnvelope<T>[] GetSafeChanges(ProcessInboundChangesCommand<T> command,
            ProcessInboundChangesCommandResult result) =>
            command.Changes.Where(change => !result.ObjectChangeResults.Any(r

                    => r.Identifier.Equals(change.ObjectIdentifier) &&
                       r.Status == ObjectChangeStatus.Failure
                )
            )
                .ToArray();
    }



}
