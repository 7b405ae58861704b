/*
 * Fetches user entries by identifier and writes user passwords, using the same base repository as
 * the other directory repositories. Searches reset the shared Query builder, OR together one
 * equality per identifier and return every match. Password changes go through a principal context
 * created for the search base.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Extensions;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Repositories;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Versioning;

    [SupportedOSPlatform("windows")]
    [ExcludeFromCodeCoverage]
    internal class UsersRepository : DirectoryRepositoryBase, IUsersRepository
    {
        public UsersRepository(
            IDirectoryEntryFactory directoryEntryFactory,
            ILdapQueryBuilder queryBuilder,
            ILdapConnectionFactory connectionFactory,
            IDirectoryContextFactory directoryContextFactory)
            : base(directoryEntryFactory, connectionFactory, queryBuilder, directoryContextFactory)
        {
        }

        public IList<IDictionary<string, string[]>> GetUsers(string searchBase, string[] attributes, string idField, params string[] idValues)
        {
            Query.Clear();

            // The Or is added even for a single identifier. GetObjects, by contrast, adds it only
            // for two or more values.
            Query.Or();
            foreach (var idValue in idValues)
            {
                Query.Equal(idField, idValue);
            }

            return Query.Execute(searchBase, attributes, SearchScope.Subtree, false);
        }

        public void UpdateUserPasswordUnicode(string searchBase, string distinguishedName, string password)
        {
            // The context is disposed right after the password is written, even if the update
            // throws.
            using (var context = Host.ToPrincipalContext(searchBase))
            {
                context.UpdateUnicodePasswordByDn(distinguishedName, password);
            }
        }
    }
}
