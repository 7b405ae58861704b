/*
 * Base for directory repositories that keeps two kinds of connection to a host. Connect sets up a
 * long-lived DirectoryEntry that is shared by the query builder and the Connection proxy. Send
 * opens a short-lived protocol connection for each call. Connect must run first, because
 * Connection, Host, CreateContext and Send all read the state it sets. Calling Connect again
 * replaces the entry and disposes the previous proxy.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.Protocols;
using System.Diagnostics.CodeAnalysis;
using MelveVia.Framework.DirectoryServices.Api.Builders;
using MelveVia.Framework.DirectoryServices.Api.Models;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using MelveVia.Framework.DirectoryServices.Factories;
using MelveVia.Framework.DirectoryServices.Proxies;

namespace MelveVia.Framework.DirectoryServices.Repositories
{
    [ExcludeFromCodeCoverage]
    public abstract class DirectoryRepositoryBase : IDirectoryRepository, IDisposable
    {
        private readonly IDirectoryEntryFactory _entryFactory;
        private readonly ILdapConnectionFactory _ldapConnectionFactory;
        private readonly IDirectoryContextFactory _contextFactory;
        private readonly ILdapQueryBuilder _builder;
        
        /// <summary>
        /// Stays null until Connect runs, and is replaced on each reconnect.
        /// </summary>
        private IDirectoryConnectionProxy _connection;
        private DirectoryServicesHost _host;

        protected DirectoryRepositoryBase(IDirectoryEntryFactory entryFactory,
            ILdapConnectionFactory ldapConnectionFactory, ILdapQueryBuilder builder,
            IDirectoryContextFactory contextFactory)
        {
            _entryFactory = entryFactory;
            _ldapConnectionFactory = ldapConnectionFactory;
            _contextFactory = contextFactory;
            _builder = builder;
        }

        protected ILdapQueryBuilder Query => _builder;
        protected IDirectoryConnectionProxy Connection
        {
            get => _connection;
            private set => _connection = value;
        }
        protected DirectoryServicesHost Host
        {
            get => _host;
            private set => _host = value;
        }

        protected DirectoryContext CreateContext()
        {
            return _contextFactory.CreateContext(Host);
        }

        public void Connect(DirectoryServicesHost host, string @base)
        {
            // Host is stored before anything else, because CreateContext and Send read it later.
            Host = host;
            var entry = _entryFactory.CreateConnection(host, @base);
            // The new entry is created before the old proxy is disposed. Disposing the old proxy
            // also releases the entry it wrapped.
            Connection?.Dispose();
            Connection = new DirectoryConnectionProxy(entry);
            // The builder is bound to the same entry the proxy owns, so disposing the repository
            // also disposes the builder's entry.
            Query.SetConnection(entry);
        }
        
        
        /// <summary>
        /// Opens a new bound connection per call, sends the requests in order, and disposes the
        /// connection on return. A failing request aborts the rest. Passing the same request twice
        /// throws on Add after it has been sent.
        /// </summary>
        public IDictionary<T, DirectoryResponse> Send<T>(params T[] requests) where T: DirectoryRequest
        {
            // Send opens its own connection from Host for each call, independent of the
            // DirectoryEntry opened in Connect.
            using var connection = _ldapConnectionFactory.Create(Host);
            var results = new Dictionary<T, DirectoryResponse>();
            foreach (var request in requests)
            {
                results.Add(request, connection.SendRequest(request));
            }

            return results;
        }

        /// <summary>
        /// Has no body, so cleanup in Dispose comes only from disposing Connection.
        /// </summary>
        public void Disconnect()
        {
        }

        /// <summary>
        /// Connection is null when Connect never ran. Otherwise disposing it releases the entry
        /// created in Connect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Disconnect();
                Connection?.Dispose();
            }
        }

        /// <summary>
        /// Standard dispose pattern: it releases the managed proxy and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
