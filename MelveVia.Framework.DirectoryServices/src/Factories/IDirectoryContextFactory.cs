/*
 * Abstracts building an Active Directory DirectoryContext from a DirectoryServicesHost so
 * implementations can be swapped.
 */
using System.DirectoryServices.ActiveDirectory;
using MelveVia.Framework.DirectoryServices.Api.Models;


namespace MelveVia.Framework.DirectoryServices.Factories
{
    public interface IDirectoryContextFactory
    {
        DirectoryContext CreateContext(DirectoryServicesHost host);
    }
}
