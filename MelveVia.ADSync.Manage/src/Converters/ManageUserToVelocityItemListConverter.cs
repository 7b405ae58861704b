/*
 * Flattens a ManageUser into a list of Velocity template variables keyed by "@" names, as an
 * AutoMapper type converter. Values come from the user's own fields, the monitor options' default
 * domain and primary domain, the first primary organization, skills, a "profile" people entry and
 * the contact collections. Each named item is then mapped through the injected mapper onto the
 * same list, after the fixed entries are added. Every variable in the list is logged at verbose
 * level before the list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using Microsoft.Extensions.Options;
using Serilog;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class ManageUserToVelocityItemListConverter : ITypeConverter<ManageUser, List<VelocityItem>>
    {
        private readonly IOptions<MonitorOptions> _monitorOptions;
        private readonly IMapper _mapper;
        private readonly ILogger _logger;
        
        public ManageUserToVelocityItemListConverter(IOptions<MonitorOptions> monitorOptions, IMapper mapper, ILogger logger)
        {
            _monitorOptions = monitorOptions;
            _mapper = mapper;
            _logger = logger;
        }

        public List<VelocityItem> Convert(ManageUser source, List<VelocityItem>? destination,
            ResolutionContext context)
        {
            // A supplied destination is appended to rather than cleared, so its existing entries
            // stay ahead of the new ones.
            var velocityItems = destination ?? new List<VelocityItem>();
            
            velocityItems.AddObject("@DefaultDomain", _monitorOptions.Value.DefaultDomain.Base);
            velocityItems.AddObject("@UserObject", source);
            velocityItems.AddObject("@FirstName", source.Name.GivenName);
            velocityItems.AddObject("@LastName", source.Name.FamilyName);
            velocityItems.AddObject("@FullName", source.Name.FullName);
            velocityItems.AddObject("@UserName", source.Id);
            velocityItems.AddObject("@UserLogin", source.GetUserLogin());
            velocityItems.AddObject("@UserDomain", source.GetDomainFromId());
            velocityItems.AddObject("@UserOriginalDomain", source.Domain);
            velocityItems.AddObject("@UserOu", source.Ou);
            // The decoded OU segments go in as one array element; when the user's Ou equals the
            // primary domain, that list is empty.
            velocityItems.AddList("@UserOuList", new[] {source.GetOuPathList(_monitorOptions.Value.Manage.PrimaryDomain)});
            velocityItems.AddObject("@UserParentOu", source.GetUserParentOuPart());
            velocityItems.AddObject("@Notes", source.Notes);
            velocityItems.AddObject("@Gender", source.Sex);
            
            // Only the first organization flagged primary is used; with none, the five
            // organization variables are not added at all.
            var organization = source.Organizations.FirstOrDefault(o => o.Primary);
            if (organization is not null)
            {
                velocityItems.AddObject("@Position", organization.JobTitle);
                velocityItems.AddObject("@Location", organization.Description);
                velocityItems.AddObject("@Company", organization.Company);
                velocityItems.AddObject("@Department", organization.Department);
                velocityItems.AddObject("@Type", organization.EmploymentType);
            }

            if (source.Skills is not null)
            {
                // Each skill makes its own @Keywords call with a one-element array.
                foreach (var skill in source.Skills)
                {
                    velocityItems.AddList("@Keywords", new[] {skill.Value});
                }
            }

            var manageItem = source.People?.FirstOrDefault(p => p.Type == "profile");
            if (manageItem is not null)
            {
                velocityItems.AddObject("@EmployeeId", manageItem.Value);
            }

            velocityItems.AddItems("@People", source.People);
            velocityItems.AddItems("@Addresses", source.Addresses);
            velocityItems.AddItems("@Phones", source.PhoneNumbers);
            velocityItems.AddItems("@Emails", source.Emails);
            velocityItems.AddItems("@Ims", source.ImAddresses);
            velocityItems.AddItems("@Websites", source.Websites);

            foreach (var namedItem in source.Items)
            {
                // Passing the list as the mapping destination lets each named item's conversion
                // work on this same list.
                _mapper.Map<ManageNamedItem, List<VelocityItem>>(namedItem, velocityItems);
            }

            foreach (var velocityItem in velocityItems)
            {
                _logger.Verbose($"Velocity Variable ({velocityItem.Key}), Value ({velocityItem.Value})");
            }

            return velocityItems;
        }
    }
}
