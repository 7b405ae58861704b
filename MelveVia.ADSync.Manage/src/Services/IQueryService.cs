/*
 * Queries directory changes of one ChangeType over a set of domains, typed by the field enum T and
 * given the caller's service scope. Separately, it restores bookmarks for a ManageAction and
 * stores or restores changed identifiers.
 */
using System;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Manage.Models.Manage;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Manage.Services
{
    internal interface IQueryService
    {
        Task<DirectoryChanges<T>> Query<T>(DomainDetails[] domainDetails, IServiceScope serviceScope, ChangeType changeType) where T : Enum;

        Task RestoreBookmarks(ManageAction manageAction, DomainDetails[] domains);

        Task RestoreChangedIdentifiers();

        Task StoreChangedIdentifiers();
    }
}
