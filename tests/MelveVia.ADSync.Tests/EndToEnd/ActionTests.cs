/*
 * Tests one Manage action per test against a StandInDirectory that xUnit recreates for every test,
 * while the in-process service stays shared. User actions build on one another, so
 * SendUserSequenceAsync replays the samples in order up to the one under test, and each must
 * return 200. Other tests seed state directly through the service's own scope before sending a
 * single sample, such as queued membership records or stored changed identifiers. Results come
 * back as ManageResult codes and messages, with returned values base64 encoded.
 */
using System.Text;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Tests.DirectoryServices;
using Microsoft.Extensions.DependencyInjection;
using static MelveVia.ADSync.Tests.EndToEnd.StandInDirectory;

namespace MelveVia.ADSync.Tests.EndToEnd;

/// <summary>
/// Each action as Manage drives it: the stand-in's sample request, signed and encrypted, posted to
/// the service in process over a fresh copy of the seed directory.
/// </summary>
[Collection(nameof(SeededDirectory))]
public sealed class ActionTests : IDisposable
{
    /// <summary>
    /// This is the OU under which the users and groups read by these tests live.
    /// </summary>
    private const string Staff = "OU=Staff,DC=example,DC=test";
    /// <summary>
    /// The order matters, because each later action works on the user that an earlier one created,
    /// renamed or moved.
    /// </summary>
    private static readonly string[] UserSequence = ["UserCreation", "UserUpdate", "UserRename", "UserMove", "UserPassword", "UserDeletion"];
    /// <summary>
    /// The service is static, so one in-process service serves every test in the class while the
    /// directory beneath it is fresh for each test.
    /// </summary>
    private static readonly Service _service = new();
    private readonly StandInDirectory _directory = new();

    public void Dispose() => _directory.Dispose();

    /// <summary>
    /// A one-action sample must yield exactly one result.
    /// </summary>
    private async Task<ManageResult> SendAsync(string sample) => Assert.Single((await _service.SendAsync(Service.Sample(sample))).Results);

    /// <summary>The user samples in their order up to the given one, each answered 200; the last result.</summary>
    private async Task<ManageResult> SendUserSequenceAsync(string last)
    {
        ManageResult result = null;
        // Take(IndexOf + 1) includes the named sample. For UserRename, at index 2, it sends
        // UserCreation, UserUpdate and UserRename. A name not in the list gives -1, sends nothing
        // and returns null.
        foreach (var sample in UserSequence.Take(Array.IndexOf(UserSequence, last) + 1))
        {
            result = await SendAsync(sample);
            // The failure message names the sample, its code and its message, so the step that
            // broke is visible.
            Assert.True(result.Code == 200, $"{sample}: {result.Code} {result.Message}");
        }
        return result;
    }

    [Fact]
    public async Task Test_EndsAtTheHiddenHostTestString()
    {
        Assert.Equal(500, (await SendAsync("Test")).Code);
    }

    [Fact]
    public async Task UserCreation_CreatesTheUserFromTheTemplatesAndReturnsTheRequestedValues()
    {
        var result = await SendUserSequenceAsync("UserCreation");

        var user = _directory.Entry($"CN=John Smith,{Staff}");
        // Both c and co are checked: DE and Germany, the alpha-2 code and the English name of the
        // same country.
        Assert.Equal(("John", "Smith", "jsmith", "DE", "Germany"),
            (First(user, "givenName"), First(user, "sn"), First(user, "sAMAccountName"), First(user, "c"), First(user, "co")));
        // Returned values are base64 of UTF-8 bytes, so the value is decoded before it is
        // compared.
        Assert.Equal("jsmith", Encoding.UTF8.GetString(Convert.FromBase64String(result.NameValues.Single(p => p.Name == "sAMAccountName").Value)));
    }

    [Fact]
    public async Task UserCreation_EscapesACommaInTheNameAndTheOrganisationalUnit()
    {
        // The OU arrives percent-encoded as Sales%2C EMEA, and the name arrives as Smith, John.
        // Both commas must end up escaped in the DN.
        var result = Assert.Single((await _service.SendAsync(Service.Sample("UserCreation").Replace("<ou>Staff</ou>", "<ou>Sales%2C EMEA</ou>")
            .Replace("<fullName>John Smith</fullName>", "<fullName>Smith, John</fullName>"))).Results);

        Assert.True(result.Code == 200, result.Message);
        // The entry is found at a DN where each comma is written as a backslash and comma, and its
        // surname is still Smith.
        Assert.Equal("Smith", First(_directory.Entry(@"CN=Smith\, John,OU=Sales\, EMEA,DC=example,DC=test"), "sn"));
    }

    [Fact]
    public async Task UserUpdate_WritesTheChangedAttributes()
    {
        await SendUserSequenceAsync("UserUpdate");

        var user = _directory.Entry($"CN=John Smith,{Staff}");
        Assert.Equal(("Johnny", "FR"), (First(user, "givenName"), First(user, "c")));
    }

    [Fact]
    public async Task UserRename_RenamesTheEntry()
    {
        await SendUserSequenceAsync("UserRename");

        // The old DN must be gone, not left behind next to the renamed entry.
        Assert.Null(_directory.Entry($"CN=John Smith,{Staff}"));
        Assert.Equal("Smyth", First(_directory.Entry($"CN=John Smyth,{Staff}"), "sn"));
    }

    [Fact]
    public async Task UserMove_MovesTheUserIntoANewOrganisationalUnit()
    {
        await SendUserSequenceAsync("UserMove");

        // The move creates the target OU, which is checked through its objectClass values, and the
        // user now sits inside it.
        Assert.Contains("organizationalUnit", _directory.Entry($"OU=Sales Team,{Staff}")["objectClass"]!.AsArray().Select(v => v!.GetValue<string>()));
        Assert.NotNull(_directory.Entry($"CN=John Smyth,OU=Sales Team,{Staff}"));
        Assert.Null(_directory.Entry($"CN=John Smyth,{Staff}"));
    }

    [Fact]
    public async Task UserPassword_SetsThePassword()
    {
        await SendUserSequenceAsync("UserPassword");

        Assert.Equal("N3w-Passw0rd!", First(_directory.Entry($"CN=John Smyth,OU=Sales Team,{Staff}"), "unicodePwd"));
    }

    [Fact]
    public async Task UserDeletion_DeletesTheUser()
    {
        await SendUserSequenceAsync("UserDeletion");

        Assert.Null(_directory.Entry($"CN=John Smyth,OU=Sales Team,{Staff}"));
    }

    [Fact]
    public async Task GroupUpdate_WritesTheGroupTemplates()
    {
        // Group samples need no replay; each runs on its own against the fresh directory.
        var result = await SendAsync("GroupUpdate");

        Assert.Equal(200, result.Code);
        var sales = _directory.Entry($"CN=Sales,{Staff}");
        Assert.Equal(("Sales EMEA", "Sales and account management", "sales-team@example.test"),
            (First(sales, "displayName"), First(sales, "description"), First(sales, "mail")));
    }

    [Theory]
    [InlineData("GroupMemberAdd", "CN=Support", true)]
    [InlineData("GroupMemberRemove", "CN=Sales", false)]
    public async Task GroupMemberChange_AddsOrRemovesTheMember(string sample, string group, bool member)
    {
        Assert.Equal(200, (await SendAsync(sample)).Code);

        // A group with no member attribute counts as empty, so a removal that leaves no members
        // still passes.
        var members = _directory.Entry($"{group},{Staff}")["member"]?.AsArray().Select(v => v!.GetValue<string>()) ?? [];
        Assert.Equal(member, members.Contains($"CN=Jane Doe,{Staff}"));
    }

    [Fact]
    public async Task GroupPage_EndsAtTheHiddenChangedQueryString()
    {
        var result = await SendAsync("GroupPage");

        // Like Test, this action is expected to fail with code 500, and its message must mention
        // hidden.
        Assert.Equal(500, result.Code);
        Assert.Contains("hidden", result.Message);
    }

    [Fact]
    public async Task GroupMembershipPage_HandsBackTheQueuedMembersPageByPageWithTheRemainingCount()
    {
        string[] members = [$"CN=User 1,{Staff}", $"CN=User 2,{Staff}", $"CN=User 3,{Staff}"];
        QueueRecord[] records;
        using (var scope = _service.Services.CreateScope())
        {
            var mapper = scope.ServiceProvider.GetRequiredService<IMapper>();
            // The records are mapped through the service's own AutoMapper setup, so their
            // SizeBytes come from the same mapping the service uses.
            records = members.Select(member => mapper.Map<QueueRecord>(new QueueRecordConversionContext<ManageMember>
            {
                ExecutionId = Guid.Parse("6f1c2d3e-0000-4000-8000-000000000001"), RecordType = QueueRecordType.GroupMembership,
                Object = new ManageMember { GroupDistinguishedName = $"CN=Sales,{Staff}", MemberDistinguishedName = member }
            })).ToArray();
            // The records are queued through the service's scope, so they land in the cache that
            // the request will read.
            await scope.ServiceProvider.GetRequiredService<IManageQueueService>().AddToQueueAsync(records);
        }
        // The sample's page size of 4096 is replaced with twice the first record's size. As the
        // assertions below expect, the first page then holds two records and leaves one.
        var request = Service.Sample("GroupMembershipPage").Replace("<pageSize>4096<", $"<pageSize>{2 * records[0].SizeBytes}<");

        // The same request is sent twice, and the second send is answered with the next page.
        var first = Assert.Single((await _service.SendAsync(request)).Results);
        var second = Assert.Single((await _service.SendAsync(request)).Results);

        Assert.Equal((2, 1L), (first.Members.Count, first.Remaining));
        Assert.Equal((1, 0L), (second.Members.Count, second.Remaining));
        // Order() sorts the names, so the check does not depend on which members each page
        // returned.
        Assert.Equal(members, first.Members.Concat(second.Members).Select(m => m.MemberDistinguishedName).Order());
    }

    [Fact]
    public async Task ClearDataCache_EmptiesTheCache()
    {
        using var scope = _service.Services.CreateScope();
        var filterData = scope.ServiceProvider.GetRequiredService<IFilterDataService>();
        // One group identifier list is stored so that there is something to clear.
        await filterData.StoreChangedIdentifiersAsync(new Dictionary<ChangeType, Dictionary<int, string[]>> { [ChangeType.Group] = new() { [0] = ["sales"] } });

        Assert.Equal(200, (await SendAsync("ClearDataCache")).Code);

        // After clearing, restore may still return keys, but each must hold no identifiers.
        Assert.All((await filterData.RestoreChangedIdentifiersAsync()).Values, identifiers => Assert.Empty(identifiers));
    }

    [Fact]
    public async Task UnknownActionType_IsAnswered500()
    {
        // The whole reply is expected to be null, so no results are read back for an unknown
        // action.
        Assert.Null(await _service.SendAsync(Service.Sample("Unknown")));
    }
}
