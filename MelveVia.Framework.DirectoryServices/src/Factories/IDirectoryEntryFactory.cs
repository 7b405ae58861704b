/*
 * Creates a DirectoryEntry connection to a host, optionally at a base that defaults to an empty
 * string.
 */
using System.DirectoryServices;
using MelveVia.Framework.DirectoryServices.Api.Models;


namespace MelveVia.Framework.DirectoryServices.Factories
{
    public interface IDirectoryEntryFactory
    {
        DirectoryEntry CreateConnection(DirectoryServicesHost host, string @base = "");
    }
}
