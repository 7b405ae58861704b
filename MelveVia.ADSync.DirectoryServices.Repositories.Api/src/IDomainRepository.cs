/*
 * Declares the domain-level directory contract: resolving an account name from a DN, browsing
 * under a DN, finding user DNs and listing attributes, with results as string-keyed dictionaries
 * of string arrays.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using System;
using System.Collections.Generic;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Api
{
    /// <summary>
    /// Instances are disposable, so whoever obtains one must dispose it.
    /// </summary>
    public interface IDomainRepository : IDirectoryRepository, IDisposable
    {
        string GetAccountNameFromDn(string dn, DomainDetails domain, HostDetails host);
        IList<IDictionary<string, string[]>> GetBrowseResults(DomainDetails domain, string dn, HostDetails host);
        IList<IDictionary<string, string[]>> GetUserDn(DomainDetails domain, string user);
        List<string> GetAttributes(DirectoryItemTypes objectTypes, List<string> result);
        string GetRoot();
    }
}
