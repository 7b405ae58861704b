/*
 * Evaluates a lookup mapping's velocity template against the context's entry and turns the output
 * into a LookupChangeValue wrapped in a new envelope. Before evaluation, the LDAP service is
 * connected to the context's host with the host domain's base as search base and then set to the
 * filter's domain. That configured service is passed into the injected objects, together with the
 * mapping's client fields. The template output is split on newlines into the lookup values, using
 * split options chosen for the mapping field. Unlike the inbound converters, a failure is logged
 * and rethrown, so the whole conversion fails.
 */
using System;

using AutoMapper;

using JetBrains.Annotations;

using Serilog;

using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Factories;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;
using MelveVia.Framework.Templating.Api.Queries;

namespace MelveVia.ADSync.DirectoryServices.Converters.Outbound.MappingField
{

    internal class OutboundLookupMappingFieldConverter<TField>
                    : ITypeConverter<OutboundLookupMappingContext<TField>, ChangeValueEnvelope> where TField : Enum
    {
        #region Fields

        private readonly ITemplateQueryHandler templateQueryHandler;
        private readonly IVelocityLdapService velocityLdapService;
        private readonly ILogger logger;

        #endregion

        #region Constructors and Destructors

        public OutboundLookupMappingFieldConverter(
            ITemplateQueryHandler templateHandler,
            IVelocityLdapService ldapService,
            ILogger log)
        {
            templateQueryHandler = templateHandler;
            velocityLdapService = ldapService;
            // ForContext tags every log event from this converter with its type as the source
            // context.
            logger = log.ForContext<OutboundLookupMappingFieldConverter<TField>>();
        }

        #endregion

        #region Methods

        public ChangeValueEnvelope Convert(
                        [NotNull] OutboundLookupMappingContext<TField> context,
                        ChangeValueEnvelope destination,
                        ResolutionContext resolutionContext)
        {
            TemplateQueryResult queryResult;
            
            try
            {
                logger.Information(string.Empty);
                
                // Connecting and setting the domain happen first, so the service is already bound
                // to this host when ToVelocityInjectedObjects receives it.
                velocityLdapService.Connect(
                                  server: context.Host,
                                  searchBase: context.Host.Domain.Base);

                velocityLdapService.SetDomain(context.Filter.Domain);
                
                // GetAwaiter().GetResult() waits synchronously, so a failure surfaces as the
                // original exception rather than an AggregateException.
                queryResult = templateQueryHandler.ExecuteAsync(
                        new TemplateQuery
                        {
                                                            Template = context.MappingField.Template,
                                                            InjectedObjects = context.Entry.ToVelocityInjectedObjects(
                                                            velocityLdapService, context.MappingField.ClientFields)
                                      })
                              .GetAwaiter()
                              .GetResult();
            }
            catch (Exception e)
            {
                logger.Error(
                         exception: e,
                         messageTemplate: "Velocity template {Field} Evaluation failed for template {Template}",
                         context.MappingField.Field,
                         context.MappingField.Template);

                // Rethrowing with "throw" keeps the stack trace. queryResult is therefore only
                // read after a successful evaluation.
                throw;
            }

            // The destination argument is not used, and a new envelope is built each time.
            // Example: output "a\nb" yields the values "a" and "b", subject to the split options.
            return new ChangeValueEnvelope(
                                           new LookupChangeValue<TField>(
                                                                         context.MappingField.Field,
                                                                         queryResult.Value
                                                                             .Split(
                                                                                    separator: '\n',
                                                                                    StringSplitOptionsFactory
                                                                                                .Create<TField>(
                                                                                                 context.MappingField))));
        }

        #endregion
    }
}
