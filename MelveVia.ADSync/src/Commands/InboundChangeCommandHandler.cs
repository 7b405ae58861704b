/*
 * Sends an inbound batch of user and group changes to every known domain and collects the outcome.
 * For each domain, each change type is run once per filter, and a filter's changes go to the
 * domain's hosts in order until one host's processing handler succeeds. Return attributes are
 * merged into one dictionary per change type that all domains share. Object change results are
 * appended per change type, so the final result holds both for users and for groups.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Api.Commands;
using MelveVia.Framework.Extensions;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using ILogger = Serilog.ILogger;

namespace MelveVia.ADSync.Commands;

internal class InboundChangeCommandHandler: IInboundChangeCommandHandler, ICommandHandler<InboundChangeCommand, InboundChangeCommandResult>
{
     private readonly IScopedFacade _scopedFacade;
    private readonly IMapper _mapper;
    private readonly ILogger _logger;
    /// <summary>
    /// Used to resolve a processing handler, typed by the field enum, on each host attempt.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;

       public InboundChangeCommandHandler(
        IScopedFacade scopedFacade, ILogger logger, IMapper mapper, IServiceProvider serviceProvider)
        {
            _scopedFacade = scopedFacade;
            _mapper = mapper;
            _serviceProvider = serviceProvider;
            // Tags every log event from this handler with its type as source context.
            _logger = logger.ForContext<InboundChangeCommandHandler>();
        }

    public async ValueTask<InboundChangeCommandResult> ExecuteAsync(InboundChangeCommand command)
    {
        // Logs the user list destructured, plus its count and the source's full name; a null user
        // list or source gives null properties rather than failing.
        _logger
            .ForContext(nameof(command.Users), command.Users, destructureObjects: true)
            .ForContext($"{nameof(command.Users)}Count", command.Users?.Count())
            .ForContext(nameof(command.Source), command.Source?.FullName)
            .Verbose("Processing.");
        // Every domain's changes are processed against the same command, and each change type's
        // results are joined across domains.
        DomainDetails[] domains = await _scopedFacade.Domains.GetDomainsAsync();

        Dictionary<ChangeType, IDictionary<string, IDictionary<string, object[]>>> returnValues = new();
        //Result instance
        Dictionary<ChangeType, IEnumerable<ObjectChangeResult>> objectChangeResults = new();

        // Shared by all domains, so attributes returned by later domains are merged via
        // AddOrUpdate into the same dictionary rather than kept per domain.
        Dictionary<string, IDictionary<string, object[]>> userReturnValues = new();
        Dictionary<string, IDictionary<string, object[]>> groupReturnValues = new();
        foreach (DomainDetails domain in domains)
        {
            Log.Logger.Debug("Processing for single domain");
            // Starts from an empty sequence on the first domain and appends each domain's results,
            // so with two domains the User entry holds domain one's results followed by domain
            // two's. A null Users list passes null changes through.
            objectChangeResults[ChangeType.User] = objectChangeResults.GetValueOrDefault(ChangeType.User, []).Concat(
                await ProcessChangesAsync(
                    command, domain, userReturnValues, domain.UserFilters,
                    command.Users?.Select(ch => _mapper.Map<ChangeEnvelope<UserField>>(ch))
                        .ToArray()));
            Log.Logger.Debug("Testing filter");
            // Groups use the ChangeToChangeEnvelope method group, whose overload is picked by the
            // element type of Groups.
            objectChangeResults[ChangeType.Group] = objectChangeResults.GetValueOrDefault(ChangeType.Group, []).Concat(
                await ProcessChangesAsync(
                    command, domain, groupReturnValues, domain.GroupFilters,
                    command.Groups?.Select(ChangeToChangeEnvelope).ToArray()));
        }

        // Added only after the loop, so each entry holds the merged attributes from every domain.
        returnValues.Add(ChangeType.User, userReturnValues);
        returnValues.Add(ChangeType.Group, groupReturnValues);

        return new InboundChangeCommandResult
        {
            ReturnValues = returnValues,
            ObjectChangeResults = objectChangeResults,
        };
    }


    /// <summary>
    /// Runs one change type for one domain and returns the collected object change results, or an
    /// empty list when no host succeeded for any filter.
    /// </summary>
    private async Task<List<ObjectChangeResult>> ProcessChangesAsync<T>(InboundChangeCommand command,
        DomainDetails domainDetails,
        IDictionary<string, IDictionary<string, object[]>> hostReturnValuesDic, IEnumerable<Filter<T>> filters,
        ChangeEnvelope<T>[] changes) where T : Enum
    {
        Log.Logger.Debug("Processing for multi filters");
        List<ObjectChangeResult> results = null;
        // A null filter collection is treated as empty, and each filter is initialised from the
        // command's monitor options before use.
        foreach (Filter<T> filter in (filters ?? Array.Empty<Filter<T>>())
                     .Select(filterBeforeInit => command.MonitorOptions.InitialiseFilter(filterBeforeInit)))
        {
            Log.Logger.Debug("Test process for single filter of {Filter}", filter);
            MappingFieldBase<T>[] mappingFields = filter.Fields;
            // Fetched again for each filter, so every filter starts over from the first host.
            HostDetails[] hostDetailsArray = domainDetails.GetHostDetails();
            // Hosts are tried in array order. The first host that succeeds ends this filter's
            // hosts, and the next filter is run.
            foreach (HostDetails host in hostDetailsArray)
            {
                Log.Logger.Debug("Testing host {Name}, using ldap {Value}", host?.Domain?.Name, host?.Domain?.UseLdap);
                try
                {
                    // Resolved from the provider on every host attempt rather than once per call.
                    var processInboundChangesCommandHandler = _serviceProvider
                        .GetRequiredService<IProcessInboundChangesCommandHandler<T>>();
                    ProcessInboundChangesCommand<T> processCommand =
                        new()
                        {
                            Filter = filter,
                            Host = host,
                            ReturnAttributes = command.ReturnAttributes,
                            Changes = changes,
                            MappingFields = mappingFields,
                        };
                    Log.Logger.Debug("Getting Enumerable from Async method");
                    ProcessInboundChangesCommandResult commandResult =
                        await processInboundChangesCommandHandler.ExecuteAsync(processCommand);
                    // Attributes are merged only once the host has succeeded, so a failed host
                    // leaves no entries behind.
                    hostReturnValuesDic.AddOrUpdate(commandResult.ReturnAttributes);
                    (results ??= []).AddRange(commandResult.ObjectChangeResults);
                    break;
                }
                catch (HostOfflineException e)
                {
                    // Offline and invalid-credential failures are logged, and the next host is
                    // tried.
                    _logger.Error(e, "{Name} is offline.", host?.HostName);
                    continue;
                }
                catch (HostCredentialsInvalidException e)
                {
                    _logger.Error(e, "Failed to connect {Name}. Credentials are invalid.",
                        host?.HostName);
                    continue;
                }
                catch (Exception e)
                {
                    // Any other error is logged as well, and the loop then moves on to the next
                    // host in the same way.
                    _logger.Error(e, "{Name} Failed to connect with error.", host?.HostName);
                }
            }
        }

        // Results are also null when there are no filters at all, which logs the same fatal
        // message.
        if (results != null)
        {
            return results;
        }

        _logger.Fatal("All domains are offline");
        return new();
    }

    private ChangeEnvelope<UserField> ChangeToChangeEnvelope(Change<UserField> ch)
    {
        return _mapper.Map<ChangeEnvelope<UserField>>(ch);
    }

    private ChangeEnvelope<GroupField> ChangeToChangeEnvelope(Change<GroupField> ch)
    {
        return _mapper.Map<ChangeEnvelope<GroupField>>(ch);
    }
}
