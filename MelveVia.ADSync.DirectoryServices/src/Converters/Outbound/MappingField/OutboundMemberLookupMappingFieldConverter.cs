/*
 * Builds the member list for a group. It fetches the group's members through the facade and
 * renders the field's template against each member's attributes. Each member's rendered lines and
 * identifying attributes go into one item. A member whose template or attributes fail is logged
 * and skipped, so the result can hold fewer items than the group has members. The envelope also
 * carries a member field taken from the mapping field's name, plus the group DN and SID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Factories;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.DirectoryServices.Services;
using MelveVia.Framework.Extensions;
using MelveVia.Framework.Templating.Api.Queries;
using Serilog;

namespace MelveVia.ADSync.DirectoryServices.Converters.Outbound.MappingField
{
    internal class OutboundMemberLookupMappingFieldConverter : ITypeConverter<OutboundMemberLookupMappingContext, ChangeValueEnvelope>
    {
        private readonly ITemplateQueryHandler _templateQueryHandler;

        private readonly IVelocityLdapService _velocityLdapService;
        private readonly IScopedFacade _facade;
        private readonly ILogger _logger;

        public OutboundMemberLookupMappingFieldConverter(ITemplateQueryHandler templateQueryHandler, IVelocityLdapService velocityLdapService, ILogger logger, IScopedFacade facade)
        {
            _templateQueryHandler = templateQueryHandler;
            _velocityLdapService = velocityLdapService;
            // ForContext tags every log event from this logger with this converter's type as its
            // source context.
            _logger = logger.ForContext<OutboundMemberLookupMappingFieldConverter>();
            _facade = facade;
        }

        public ChangeValueEnvelope Convert(OutboundMemberLookupMappingContext source, ChangeValueEnvelope destination, ResolutionContext context)
        {
            // The member client fields both limit what is loaded for each member and choose which
            // attributes become template variables below.
            var members = _facade.Objects.GetMembers(source.Filter, source.GroupDistinguishedName, source.MappingField.MemberClientFields);
            var memberOperations = new List<MemberLookupChangeValueItem>();

            foreach (var member in members)
            {
                try
                {
                    var templateResult = _templateQueryHandler.ExecuteAsync(new MelveVia.Framework.Templating.Api.Queries.TemplateQuery
                    {
                        Template = source.MappingField.Template,
                        InjectedObjects = member.ToVelocityInjectedObjects(_velocityLdapService, source.MappingField.MemberClientFields)
                    }).GetValue();

                    // Each objectSid value must be a decimal byte string. A value that does not
                    // parse throws, and that member is skipped by the catch.
                    var objectSid = member["objectSid"].Select(byte.Parse).ToArray();

                    // Template output is split on '\n' with options chosen for this field. A
                    // multi-valued attribute is joined with commas, a missing one becomes an empty
                    // string, and a missing distinguishedName throws.
                    var result = new MemberLookupChangeValueItem(
                        templateResult.Value.Split('\n', StringSplitOptionsFactory.Create(source.MappingField)),
                        member["distinguishedName"].First(),
                        objectSid,
                        member["objectClass"] != null ? string.Join(',', member["objectClass"]) : string.Empty,
                        member["primaryGroupToken"] != null ? string.Join(',', member["primaryGroupToken"]) : string.Empty,
                        member["cn"] != null ? string.Join(',', member["cn"]) : string.Empty
                    );

                    memberOperations.Add(result);
                }
                catch (Exception e)
                {
                    // Domain may be null here, so the host name is logged as null rather than
                    // throwing inside the handler.
                    _logger.Warning(e, "Failed retrieving member data field \"{Field}\" in host \"{HostName}\" for filter \"{FilterName}\" using template \"{Template}\"", source.MappingField.Field, source.Filter.Domain?.TargetHostName, source.Filter.Name, source.MappingField.Template);
                }
            }

            // The first six characters of the field's enum name are removed and the rest is parsed
            // as a MemberField. For example, a name "AbcdefTitle" would give "Title". A name
            // shorter than six characters makes Remove throw.
            return new ChangeValueEnvelope(new MemberLookupChangeValue(source.MappingField.Field.ToString().Remove(0, 6).ToEnum<Api.Values.MemberField>(), memberOperations, source.GroupDistinguishedName, source.GroupObjectSid));
        }
    }
}
