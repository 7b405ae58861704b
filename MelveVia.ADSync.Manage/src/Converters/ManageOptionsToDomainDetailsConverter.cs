/*
 * Turns manage options into one LDAP domain description that carries connection and credential
 * settings, a single host and one user filter and one group filter. Every value is read from the
 * Ldap section, apart from account name generation, which comes from an extension on the whole
 * options object. The result object is created first because the host and both filters hold
 * references back to it. Group filter fields are gathered from outbound group and member lookups,
 * a group Velocity mapping and fixed member add and remove fields.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Helpers;
using MelveVia.ADSync.Manage.Models.Manage;

using AutoMapper;
using MelveVia.ADSync.Core.Categories;
using MelveVia.Framework.Extensions;
using System.Linq;

namespace MelveVia.ADSync.Manage.Converters
{
    /// <summary>
    /// Has no dependencies, so it can be built with its parameterless constructor.
    /// </summary>
    internal class ManageOptionsToDomainDetailsConverter : ITypeConverter<ManageOptions, DomainDetails>
    {
        public ManageOptionsToDomainDetailsConverter()
        {
        }

        /// <summary>
        /// Returns the supplied destination instance when one is given, so callers keep the same
        /// reference with LDAP values written over its properties.
        /// </summary>
        public DomainDetails Convert(ManageOptions source, DomainDetails destination,
            ResolutionContext context)
        {
            // Without LDAP settings the result is returned unchanged, or empty if no destination
            // was given.
            DomainDetails result = destination ?? new DomainDetails();

            if (source.Ldap != null)
            {
                // Only the host entry gets the resolved name; Name below keeps the configured
                // server string.
                string updatedLdapServer = source.Ldap.AutoResolveHostName
                    ? HostHelper.ResolveHostName(source.Ldap.LdapServer)
                    : source.Ldap.LdapServer;

                result.User = source.Ldap.User;
                result.Domain = source.Ldap.Domain;
                // Manual mode is set unconditionally, and the user and password fields are copied
                // straight from the options.
                result.AuthenticationMode = DomainAuthenticationMode.Manual;
                result.Password = source.Ldap.LdapPassword;
                result.Name = source.Ldap.LdapServer;
                result.Base = source.Ldap.LdapRootDn;
                result.UserClass = source.Ldap.ObjectClass;
                result.GroupClass = source.Ldap.GroupObjectClass;
                result.UseLdap = source.Ldap.UseLdapServer;
                // Exactly one host is created; the port and SSL flag come from the options
                // unchanged.
                result.Hosts = new[] { new HostDetails
                {
                    // Host and filters point back at this same details object, creating a
                    // reference cycle to keep in mind when serialising or copying.
                    Domain = result,
                    HostName = updatedLdapServer,
                    Port = source.Ldap.LdapPort,
                    UseSsl = source.Ldap.UseSsl
                } };
                // This call receives the whole options object, not just its Ldap section.
                result.AccountNameGeneration = source.GetAccountNameGeneration();

                // A single user filter is created; it sets no filter query, change condition or
                // change field, unlike the group filter.
                result.UserFilters = new []
                {
                    new Filter<UserField>
                    {
                        // The group filter below also uses the Users filter name.
                        Name = LdapFilter.Users,
                        SearchBase = source.Ldap.LdapRootDn,
                        Domain = result,
                        AutoCreatePath = source.Ldap.AutoCreateOrgUnits,
                        IdentifierField = "None",
                        Fields = new MappingFieldBase<UserField>[]
                        {
                            new PasswordMappingField
                            {
                                // The password mapping sets only its field, so it carries no
                                // attribute mappings.
                                Field = UserField.Password
                            },
                            new VelocityMappingField<UserField>
                            {
                                Mappings = source.Ldap.Attributes?.ToList() ?? new System.Collections.Generic.List<Api.Models.Mappings.VelocityMapping>(),
                                Field = UserField.Velocity
                            }
                        }
                    }
                };

                // Union removes duplicates by reference equality here, so every created field is
                // kept; null outbound lists contribute nothing.
                var groupMappings = System.Array.Empty<MappingFieldBase<GroupField>>()
                    .Union(source.Ldap.OutboundGroupAttributes?.Select(x => x.CreateGroupLookupMappingField()) ?? System.Array.Empty<MappingFieldBase<GroupField>>())
                    .Union(source.Ldap.OutboundMemberAttributes?.Select(x => x.CreateMemberLookupMappingField()) ?? System.Array.Empty<MappingFieldBase<GroupField>>())
                    .Union(new[]
                    {
                        new VelocityMappingField<GroupField>
                        {
                            // A null GroupAttributes gives an empty list, so the group Velocity
                            // field is still present, just as for users.
                            Mappings = source.Ldap.GroupAttributes?.ToList() ?? new System.Collections.Generic.List<Api.Models.Mappings.VelocityMapping>(),
                            Field = GroupField.Velocity
                        }
                    })
	                .Union(new[]
	                {
		                new MemberMappingField
		                {
			                // The member add and remove fields are always added, whatever the
			                // configuration.
			                Field = GroupField.MemberAdd
		                },
		                new MemberMappingField
		                {
			                Field = GroupField.MemberRemove
		                }
	                });

                // Fields are fixed in order: group lookups, member lookups, Velocity, then
                // MemberAdd and MemberRemove; for example two outbound group and one outbound
                // member attribute give six fields.
                result.GroupFilters = new []
                {
                    new Filter<GroupField>
                    {
                        // SearchBase and AutoCreatePath match the user filter's values, so both
                        // filters search the same root.
                        Name = LdapFilter.Users,
                        SearchBase = source.Ldap.LdapRootDn,
                        Domain = result,
                        AutoCreatePath = source.Ldap.AutoCreateOrgUnits,
                        IdentifierField = "msDS-ConsistencyGuid",
                        Fields = groupMappings.ToArray(),
                        Filter =
                            source.Ldap.LdapGroupFilter.ReplaceIfNullOrEmpty("(objectCategory=group)"),
                        ChangeCondition =
                            source.Ldap.LdapGroupChangeCondition.ReplaceIfNullOrEmpty("objectClass=group"),
                        ChangeField = source.Ldap.LdapGroupChangeField.ReplaceIfNullOrEmpty(nameof(SingleCategory.WhenChanged))
                    }
                };
            }

            // When Ldap is null the destination or a new empty DomainDetails comes back with no
            // hosts or filters set by this method.
            return result;
        }
    }
}
