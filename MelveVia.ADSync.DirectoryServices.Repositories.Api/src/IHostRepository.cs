/*
 * Declares a disposable directory repository whose only added operation is TestHost.
 */
using MelveVia.Framework.DirectoryServices.Api.Repositories;
using System;

namespace MelveVia.ADSync.DirectoryServices.Repositories.Api
{
    public interface IHostRepository : IDirectoryRepository, IDisposable
    {
        void TestHost();
    }
}
