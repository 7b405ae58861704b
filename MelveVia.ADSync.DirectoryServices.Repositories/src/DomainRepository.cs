/*
 * Runs directory lookups for a domain: browsing the children of a node, resolving an account name
 * from a DN, finding entries by SID, and building a sorted attribute list from the schema. The
 * query methods share the base class's Query builder and follow the same order: clear it, add one
 * equality filter, then execute against a search base. GetAttributes instead reads the schema
 * through a context from CreateContext.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Runtime.Versioning;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Repositories;
using MelveVia.Framework.Extensions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    internal class DomainRepository : DirectoryRepositoryBase, IDomainRepository
    {
        public DomainRepository(IDirectoryEntryFactory directoryEntryFactory, ILdapConnectionFactory ldapConnectionFactory, ILdapQueryBuilder ldapQueryBuilder, IDirectoryContextFactory directoryContextFactory) :
            base(directoryEntryFactory, ldapConnectionFactory, ldapQueryBuilder, directoryContextFactory)
        { }

        public IList<IDictionary<string, string[]>> GetBrowseResults(DomainDetails domain, string dn, HostDetails host)
        {
            // Query is shared state on the base class, so clearing it first keeps filters from an
            // earlier call out of this search.
            base.Query.Clear();
            base.Query.Equal(_.x4, _.x9);
            // A null or empty dn falls back to domain.Base; OneLevel returns only the immediate
            // children of that node, not deeper descendants.
            return base.Query.Execute(dn.IsNullOrEmpty() ? domain.Base : dn, new[] { _.x5, _.x10, _.x4 }, SearchScope.OneLevel, true);
        }

        public List<string> GetAttributes(DirectoryItemTypes type, List<string> attrs)
        {
            // The schema object is disposed when the method returns.
            using var schema = ActiveDirectorySchema.GetSchema(CreateContext());

            // The caller's attrs list is appended to in place, so it ends up holding duplicates;
            // only the returned list is deduplicated and sorted.
            foreach (ActiveDirectorySchemaProperty prop in schema.FindAllProperties())
            {
                attrs.Add(prop.Name);
            }

            // The description of the type is read as comma-separated class names, and each one is
            // looked up in the schema.
            foreach (string cn in type.ToDescription().Split(','))
            {
                ActiveDirectorySchemaClass cls = schema.FindClass(cn);

                foreach (ActiveDirectorySchemaProperty prop in cls.GetAllProperties())
                {
                    attrs.Add(prop.Name);
                }

                // Properties contributed by auxiliary classes are added too, not just those of the
                // class itself.
                foreach (ActiveDirectorySchemaClass aux in cls.AuxiliaryClasses)
                {
                    foreach (ActiveDirectorySchemaProperty prop in aux.GetAllProperties())
                    {
                        attrs.Add(prop.Name);
                    }
                }
            }

            // Example: collected names "sn, cn, sn" return as "cn, sn".
            return attrs.Distinct().OrderBy(s => s).ToList();
        }

        public string GetAccountNameFromDn(string dn, DomainDetails domain, HostDetails host)
        {
            base.Query.Clear();
            base.Query.Equal(_.x5, dn);
            var proxy =  base.Query.ExecuteOne(domain.Base, new[] { _.x12 }, SearchScope.Subtree, false);

            // If the search found no entry, the result is an empty string; otherwise it is the
            // host's domain, then _.x13, then the first _.x12 value.
            return proxy.DirectoryEntry is not null ? host.Domain.Domain + _.x13 + proxy.GetPropertyValues(_.x12).FirstOrDefault() : string.Empty;
        }

        public string GetRoot()
        {
            return base.Connection.GetRoot();
        }

        public IList<IDictionary<string, string[]>> GetUserDn(DomainDetails domain, string sid)
        {
            base.Query.Clear();
            // The filter matches _.x12 against the given SID, and only _.x5 is requested for each
            // match.
            base.Query.Equal(_.x12, sid);
            return base.Query.Execute(domain.Base, new[] { _.x5 }, SearchScope.Subtree, true);
        }
    }
}
