/*
 * Declares a disposable repository that connects to a directory host at a given base and
 * disconnects from it.
 */
using System;
using MelveVia.Framework.DirectoryServices.Api.Models;

namespace MelveVia.Framework.DirectoryServices.Api.Repositories
{
    public interface IDirectoryRepository : IDisposable
    {
        void Connect(DirectoryServicesHost host, string @base);
        void Disconnect();
    }
}
