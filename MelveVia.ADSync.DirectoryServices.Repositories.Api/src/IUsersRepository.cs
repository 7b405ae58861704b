/*
 * Declares a disposable user contract for setting a password and fetching users by identifier
 * values under a search base.
 */
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using System;
using System.Collections.Generic;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Api
{
    public interface IUsersRepository : IDirectoryRepository, IDisposable
    {
        void UpdateUserPasswordUnicode(string searchBase, string dn, string password);
        IList<IDictionary<string, string[]>> GetUsers(string searchBase, string[] attrs, string identifierField, params string[] identifiers);
    }
}
