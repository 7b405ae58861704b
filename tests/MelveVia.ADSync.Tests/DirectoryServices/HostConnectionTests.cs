using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Tests.EndToEnd;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.DirectoryServices;

[Collection(nameof(SeededDirectory))]
public class HostConnectionTests(SeededDirectory directory)
{
    /// <summary>
    /// The .invalid name never resolves, so binding fails as offline. Localhost with a bad password
    /// reaches the host but fails to authenticate.
    /// </summary>
    [Theory]
    [InlineData("nowhere.invalid", "Secret-1", typeof(HostOfflineException))]
    [InlineData("localhost", "wrong", typeof(HostCredentialsInvalidException))]
    public async Task AHostThatCannotBeBoundGivesAHostException(string hostName, string password, Type expected)
    {
        var domain = SeededDirectory.Domain(hostName, password);
        var filter = new Filter<UserField> { Domain = domain, SearchBase = domain.Base, IdentifierField = "None" };
        // This is a rename of jane onto itself. The change only gives the handler a reason to bind
        // to the host, which is where the exception is expected.
        var jane = new ObjectIdentifier("jane", "CN=Jane Doe,OU=Staff,DC=example,DC=test", "Jane Doe", null, null, null, null);
        using var scope = directory.Services.CreateScope();
        var handler = scope.ServiceProvider.GetRequiredService<IProcessInboundChangesCommandHandler<UserField>>();

        // ThrowsAsync with a Type checks the exact exception type, not a subclass.
        await Assert.ThrowsAsync(expected, async () => await handler.ExecuteAsync(new ProcessInboundChangesCommand<UserField>
        {
            Host = domain.Hosts[0],
            Filter = filter,
            MappingFields = filter.Fields,
            ReturnAttributes = Array.Empty<string>(),
            Changes = new[] { new ChangeEnvelope<UserField> { ActionType = ChangeActionType.Rename, ObjectIdentifier = jane, OldObjectIdentifier = jane, Envelopes = new Dictionary<UserField, Api.Models.ChangeValues.ChangeValueEnvelope>() } },
        }));
    }

    [Fact]
    public async Task ADeletionCarryingASidRemovesTheEntryWithThatSid()
    {
        using var standIn = new StandInDirectory();
        var domain = SeededDirectory.Domain(password: "Sync-Passw0rd!");
        // Binding uses a different account and password from the Domain defaults.
        domain.User = "svc-adsync";
        var filter = new Filter<UserField> { Domain = domain, SearchBase = domain.Base, IdentifierField = "sAMAccountName" };
        // The identifier names jdoe by DN and also carries a SID, which the test name says is used
        // to find the entry to delete.
        var jane = new ObjectIdentifier("jdoe", "CN=Jane Doe,OU=Staff,DC=example,DC=test", "Jane Doe", null, null, "S-1-5-21-1004336348-1177238915-682003330-1104", null);
        using var scope = directory.Services.CreateScope();

        await scope.ServiceProvider.GetRequiredService<IProcessInboundChangesCommandHandler<UserField>>().ExecuteAsync(new ProcessInboundChangesCommand<UserField>
        {
            Host = domain.Hosts[0],
            Filter = filter,
            MappingFields = filter.Fields,
            ReturnAttributes = Array.Empty<string>(),
            Changes = new[] { new ChangeEnvelope<UserField> { ActionType = ChangeActionType.Deletion, ObjectIdentifier = jane, Envelopes = new Dictionary<UserField, Api.Models.ChangeValues.ChangeValueEnvelope>() } },
        });

        // Deleting by SID must remove the entry at Jane Doe's DN.
        Assert.Null(standIn.Entry("CN=Jane Doe,OU=Staff,DC=example,DC=test"));
    }
}
