using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.DirectoryServices;

[Collection(nameof(SeededDirectory))]
public class HostConnectionTests(SeededDirectory directory)
{
    [Theory]
    [InlineData("nowhere.invalid", "Secret-1", typeof(HostOfflineException))]
    [InlineData("localhost", "wrong", typeof(HostCredentialsInvalidException))]
    public async Task AHostThatCannotBeBoundGivesAHostException(string hostName, string password, Type expected)
    {
        var domain = SeededDirectory.Domain(hostName, password);
        var filter = new Filter<UserField> { Domain = domain, SearchBase = domain.Base, IdentifierField = "None" };
        var jane = new ObjectIdentifier("jane", "CN=Jane Doe,OU=Staff,DC=example,DC=test", "Jane Doe", null, null, null, null);
        using var scope = directory.Services.CreateScope();
        var handler = scope.ServiceProvider.GetRequiredService<IProcessInboundChangesCommandHandler<UserField>>();

        await Assert.ThrowsAsync(expected, async () => await handler.ExecuteAsync(new ProcessInboundChangesCommand<UserField>
        {
            Host = domain.Hosts[0],
            Filter = filter,
            MappingFields = filter.Fields,
            ReturnAttributes = Array.Empty<string>(),
            Changes = new[] { new ChangeEnvelope<UserField> { ActionType = ChangeActionType.Rename, ObjectIdentifier = jane, OldObjectIdentifier = jane, Envelopes = new Dictionary<UserField, Api.Models.ChangeValues.ChangeValueEnvelope>() } },
        }));
    }
}
