/*
 * Handles an inbound connector command end to end: it validates the command, checks the XML
 * request against public certificates and authorization headers, decrypts it into a ManageRequest,
 * runs each action through a matching strategy and encrypts the collected results back into XML.
 * AutoMapper carries both the decrypting and the encrypting conversions, so the converters
 * registered with it decide the wire format. Every failure is logged and rethrown unchanged, and
 * one timed Serilog operation spans the whole call.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Models.Validation;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Manage.Strategies.Inbound;
using MelveVia.Framework.Api.Commands;
using MelveVia.Framework.Validation.Extensions;
using FluentValidation;
using Serilog;
using Serilog.Events;
using SerilogTimings.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace MelveVia.ADSync.Manage.Commands
{
    internal class InboundConnectorCommandHandler : IInboundConnectorCommandHandler
    {
        private readonly IMapper _mapper;
        private readonly ICertificateService _certificateService;
        private readonly IValidator<RequestXmlValidationContext> _requestXmlValidator;
        private readonly IValidator<InboundConnectorCommand> _commandValidator;
        /// <summary>
        /// Searched in enumeration order for each action, so when several strategies list the same
        /// action type the first registered one wins.
        /// </summary>
        private readonly IEnumerable<IManageActionStrategy> _manageActionStrategies;
        private readonly ILogger _logger;

        public InboundConnectorCommandHandler(IMapper mapper, ICertificateService certificateService, ILogger logger, IValidator<RequestXmlValidationContext> requestXmlValidator, IValidator<InboundConnectorCommand> commandValidator, IEnumerable<IManageActionStrategy> strategies)
        {
            _mapper = mapper;
            _certificateService = certificateService;
            _requestXmlValidator = requestXmlValidator;
            _commandValidator = commandValidator;
            _manageActionStrategies = strategies;
            _logger = logger.ForContext<InboundConnectorCommandHandler>();
        }

        public async ValueTask<InboundConnectorCommandResult> ExecuteAsync(InboundConnectorCommand command)
        {
            // A Verbose-level timed operation carries the command as a destructured property. The
            // success path completes it, and the catch blocks mark it with the exception before
            // the using disposes it.
            using var timedLogger = _logger.ForContext("Command", command, true).OperationAt(LogEventLevel.Verbose).Begin($"Executing {nameof(InboundConnectorCommand)}");

            try
            {
                // Command
                await _commandValidator.ValidateLogAndThrowAsync(command, _logger);

                // Check
                var certificates = await _certificateService.GetPublicCertsAsync();
                var document = new XmlDocument();
                // LoadXml throws on malformed content, which lands in the general catch below and
                // is rethrown.
                document.LoadXml(command.Content);
                // Request validation needs both the parsed document and the certificate list,
                // which is why the certificates are fetched and the XML parsed before this step.
                await _requestXmlValidator.ValidateLogAndThrowAsync(new RequestXmlValidationContext { Certificates = certificates, Document = document, AuthorizationHeaders = command.Headers.ToAuthorizationHeaders() }, _logger);

                // Process
                var request = _mapper.Map<ManageRequest>(new DecryptXmlConversionContext { XmlDocument = document });
                timedLogger.EnrichWith("Request", request, true);
                var response = new ManageResponse();

                // Null entries are skipped without producing a result, so Results holds one entry
                // per non-null action, in request order.
                foreach (var action in request.Actions.Where(m => m is not null))
                {
                    Log.Logger.Information("Executing ManageAction: {type}", action.Type);
                    var executor = _manageActionStrategies.FirstOrDefault(s => s.ActionTypes.Contains(action.Type));
                    if (executor is not null)
                    {
                        response.Results.Add(await executor.ExecuteAsync(action));
                    }
                    else
                    {
                        // An unknown action type yields a failure result instead of an exception,
                        // so the remaining actions still run.
                        response.Results.Add(new ManageResult { Code = Constants.CODE_FAILURE, Message = $"Action type {action.Type} not supported" });
                    }
                }

                // Finalize
                response.Version = Constants.VERSION;
                timedLogger.EnrichWith("Response", response, true);

                // Mapping to InboundChangesResult encrypts and serializes the response, and only
                // its Xml string leaves this method.
                var result = _mapper.Map<InboundChangesResult>(response);
                var returnValue = new InboundConnectorCommandResult { Content = result.Xml };
                timedLogger.Complete("Command Completed", returnValue, true);
                return returnValue;
            }
            catch (ValidationException validationEx)
            {
                _logger.Error(validationEx, $"Command failed {nameof(InboundConnectorCommand)}");
                foreach (var error in validationEx.Errors)
                {
                    _logger.Error("Validation error. Property Name: {PropertyName}, Error Message: {ErrorMessage}", error.PropertyName, error.ErrorMessage);
                }
                timedLogger.SetException(validationEx);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            catch (System.Exception exception)
            {
                _logger.Error(exception, $"Command failed {nameof(InboundConnectorCommand)}");
                timedLogger.SetException(exception);
                throw;
            }
        }
    }
}
