/*
 * Implements every facade interface in one class by forwarding each call to the matching service:
 * hosts, users, domain data, the data cache, filter data, object data and directory objects.
 * Callers reach the narrower views through Hosts, Users, Domains, DataCache and Objects, which all
 * return this same instance, so the class keeps no state of its own beyond the injected services.
 */
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Facades;

/// <summary>
/// The scope's services behind the facades. One instance serves every facade, so they all share
/// the scope's IObjectService and with it its directory connection.
/// </summary>
internal class ScopedFacade : IScopedFacade, IHostFacade, IUserFacade, IDomainFacade, IDataCacheFacade, IObjectFacade
{
    private readonly IHostService _hostService;
    private readonly IUsersService _usersService;
    private readonly IDomainDataService _domainDataService;
    private readonly IDataCacheService _dataCacheService;
    private readonly IFilterDataService _filterDataService;
    private readonly IObjectDataService _objectDataService;
    private readonly IObjectService _objectService;

    /// <summary>
    /// Takes all seven services at once, so the container must resolve each of them even when a
    /// caller uses only one facade.
    /// </summary>
    public ScopedFacade(IHostService hostService, IUsersService usersService, IDomainDataService domainDataService,
        IDataCacheService dataCacheService, IFilterDataService filterDataService, IObjectDataService objectDataService,
        IObjectService objectService)
    {
        _hostService = hostService;
        _usersService = usersService;
        _domainDataService = domainDataService;
        _dataCacheService = dataCacheService;
        _filterDataService = filterDataService;
        _objectDataService = objectDataService;
        _objectService = objectService;
    }

    public IHostFacade Hosts => this;
    public IUserFacade Users => this;
    public IDomainFacade Domains => this;
    public IDataCacheFacade DataCache => this;
    public IObjectFacade Objects => this;

    public IDictionary<HostDetails, HostStatus> TestHosts(IEnumerable<HostDetails> hosts) => _hostService.TestHosts(hosts);

    public void UpdateUserPasswordUnicode(HostDetails hostDetails, string searchBase, string distinguishedName, string password) =>
        _usersService.UpdateUserPasswordUnicode(hostDetails, searchBase, distinguishedName, password);

    /// <summary>
    /// AsTask turns the service's ValueTask into a Task, which, unlike a ValueTask, may be awaited
    /// more than once.
    /// </summary>
    public Task<DomainDetails[]> GetDomainsAsync() => _domainDataService.GetDomainsAsync().AsTask();

    public Task<TailUpdate[]> CheckoutPreviousTailUpdatesAsync(string clientField, string[] sources) =>
        _dataCacheService.CheckoutPreviousTailUpdatesAsync(clientField, sources);

    public Task AddPreviousTailUpdatesAsync(TailUpdate[] tailUpdates) => _dataCacheService.AddPreviousTailUpdatesAsync(tailUpdates);

    /// <summary>
    /// The ValueTask is passed through as it is, unlike in GetDomainsAsync, so callers should await
    /// it only once.
    /// </summary>
    public ValueTask<IDictionary<ChangeType, Dictionary<int, string[]>>> RestoreChangedIdentifiersAsync() =>
        _filterDataService.RestoreChangedIdentifiersAsync();

    public Task StoreChangedIdentifiersAsync(IDictionary<ChangeType, Dictionary<int, string[]>> changedIdentifiers) =>
        _filterDataService.StoreChangedIdentifiersAsync(changedIdentifiers);

    /// <summary>
    /// A null changedIdentifiers selects the one-argument overload, so the service never receives
    /// null for it; otherwise both arguments are passed on.
    /// </summary>
    public async Task<IList<ChangeEnvelope<T>>> ProcessOutboundChangesAsync<T>(ChangeEnvelope<T>[] changes,
        Dictionary<int, string[]> changedIdentifiers = null) where T : Enum =>
        changedIdentifiers == null
            ? await _objectDataService.ProcessOutboundChangesAsync(changes)
            : await _objectDataService.ProcessOutboundChangesAsync(changes, changedIdentifiers);

    public IList<IDictionary<string, string[]>> GetMembers(FilterBase filter, string distinguishedName, string[] attrs) =>
        _objectService.GetMembers(filter, distinguishedName, attrs);

    public void AddMemberToGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier) =>
        _objectService.AddMemberToGroup(filter, groupDistinguishedName, memberIdentifier);

    public void RemoveMemberFromGroup(FilterBase filter, string groupDistinguishedName, ObjectIdentifier memberIdentifier) =>
        _objectService.RemoveMemberFromGroup(filter, groupDistinguishedName, memberIdentifier);

    /// <summary>
    /// The filter and member identifier pass straight through; resolving the DN is left wholly to
    /// the object service.
    /// </summary>
    public string GetMemberDn(FilterBase filter, ObjectIdentifier memberIdentifier) => _objectService.GetMemberDn(filter, memberIdentifier);
}
