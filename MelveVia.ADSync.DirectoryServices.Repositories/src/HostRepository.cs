/*
 * Checks that the directory host can be reached and queried by refreshing the connection cache and
 * then running a small one-level search. The search results are discarded, so the only outcome of
 * TestHost is whether these calls complete or throw an exception.
 */
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Runtime.Versioning;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Repositories;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.DirectoryServices.Repositories
{
    [ExcludeFromCodeCoverage]
    [SupportedOSPlatform("windows")]
    internal class HostRepository : DirectoryRepositoryBase, IHostRepository
    {
        public HostRepository(IDirectoryEntryFactory directoryEntryFactory, ILdapConnectionFactory ldapConnectionFactory, ILdapQueryBuilder ldapQueryBuilder, IDirectoryContextFactory directoryContextFactory) : base(directoryEntryFactory, ldapConnectionFactory, ldapQueryBuilder, directoryContextFactory)
        { }

        public void TestHost()
        {
            base.Connection.RefreshCache();
            // The shared Query builder is cleared before the filter is added, so earlier
            // conditions do not leak into this test search.
            base.Query.Clear();
            base.Query.Equal(_.x4, _.x9);
            // The search returns only _.x4, and its result is not used.
            base.Query.Execute(string.Empty, new[] { _.x4 }, SearchScope.OneLevel, false);
        }
    }
}
