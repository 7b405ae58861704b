/*
 * Groups the host, user, domain, data cache and object facades behind one scoped entry point.
 */
namespace MelveVia.ADSync.Api.Facades
{
    public interface IScopedFacade
    {
        IHostFacade Hosts { get; }

        IUserFacade Users { get; }

        IDomainFacade Domains { get; }

        IDataCacheFacade DataCache { get; }

        IObjectFacade Objects { get; }
    }
}
