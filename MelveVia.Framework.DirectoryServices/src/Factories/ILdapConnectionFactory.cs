/*
 * Creates a Protocols-level LdapConnection for a host behind a replaceable interface.
 */
using System.DirectoryServices.Protocols;
using MelveVia.Framework.DirectoryServices.Api.Models;


namespace MelveVia.Framework.DirectoryServices.Factories
{
    public interface ILdapConnectionFactory
    {
        LdapConnection Create(DirectoryServicesHost host);
    }
}
