/*
 * Exercises the SQLite-backed cache services from end to end. Each test builds the real data
 * registration over its own temporary database file, migrates it, then resolves one service and
 * checks what it persists. The queue test covers paging by size, resuming a checked-out page and
 * deleting it. The other tests cover changed identifiers, tail updates that are checked out once,
 * and outbound changes filtered against the previous pass. Every test gets a new file named by a
 * fresh GUID, so tests share no cache state.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Sqlite.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace MelveVia.ADSync.Tests.Cache;

public class CacheTests
{
    /// <summary>The real registration on a new, migrated SQLite file.</summary>
    private static IServiceProvider NewCache()
    {
        // A scope is created so that scoped services can be resolved from the returned provider.
        var provider = new ServiceCollection()
            .AddSingleton(Serilog.Core.Logger.None as ILogger)
            .AddSqliteData(new ConfigurationBuilder().Build(), Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db"))
            .BuildServiceProvider().CreateScope().ServiceProvider;
        // The migration must run before any service touches the tables. It is waited on
        // synchronously because this helper is not async.
        provider.GetRequiredService<IDataMigrateCommandHandler>().ExecuteAsync(new DataMigrateCommand()).Wait();
        return provider;
    }

    [Fact]
    public async Task Queue_PagesTheBiggestRecordsThatFit_ResumesAndDeletesAPage()
    {
        var queue = NewCache().GetRequiredService<IQueueRecordDataService>();
        var run = Guid.NewGuid();
        // Four group records of 100, 500, 300 and 200 bytes are added. Each one's contents are its
        // size, so a page can be checked by its contents.
        await queue.AddAsync(new[] { 100, 500, 300, 200 }
            .Select(size => new QueueRecord { ExecutionId = run, RecordType = QueueRecordType.Group, SizeBytes = size, Contents = $"{size}" }).ToArray());

        // With an 800-byte limit and no page id, the expected page is 500 + 300 = 800. Records are
        // taken largest first, and adding the 200 would pass the limit.
        var page = await queue.CheckoutPageAsync(QueueRecordType.Group, run, 800, null);
        Assert.Equal(new[] { "500", "300" }, page.Records.Select(r => r.Contents));
        // The two checked-out records no longer count as remaining, so only the 100 and the 200
        // are left.
        Assert.Equal(2, await queue.GetRemainingCountAsync(QueueRecordType.Group, run));
        // Checking out again with the returned page id gives back the same records, so an
        // interrupted page can be resumed.
        Assert.Equal(page.Records.Select(r => r.Id), (await queue.CheckoutPageAsync(QueueRecordType.Group, run, 800, page.PageId)).Records.Select(r => r.Id));

        await queue.DeletePageAsync(run, page.PageId);
        Assert.Equal(0, await queue.GetPageCountAsync(QueueRecordType.Group, run, page.PageId));

        // No remaining record fits in 10 bytes, yet the page still holds one record, the larger
        // 200. This means an oversized record still gets paged out.
        var tooBig = await queue.CheckoutPageAsync(QueueRecordType.Group, run, 10, null);
        Assert.Equal("200", Assert.Single(tooBig.Records).Contents);
        Assert.Equal(1, await queue.GetRemainingCountAsync(QueueRecordType.Group, run));
    }

    [Fact]
    public async Task ChangedIdentifiers_AreRestoredAsLastStored()
    {
        var filters = NewCache().GetRequiredService<IFilterDataService>();
        // A first store is followed by a second one, and the restore is expected to reflect the
        // second.
        await filters.StoreChangedIdentifiersAsync(new Dictionary<ChangeType, Dictionary<int, string[]>> { [ChangeType.Group] = new() { [1] = ["old"] } });
        await filters.StoreChangedIdentifiersAsync(new Dictionary<ChangeType, Dictionary<int, string[]>>
        {
            [ChangeType.Group] = new() { [2] = ["a", "b"] },
            [ChangeType.User] = new() { [1] = ["c"] }
        });

        var restored = await filters.RestoreChangedIdentifiersAsync();

        // Assert.Single with a predicate requires exactly one Group entry keyed 2, holding a and
        // b.
        Assert.Equal(new[] { "a", "b" }, Assert.Single(restored[ChangeType.Group], f => f.Key == 2).Value);
        Assert.Equal(new[] { "c" }, restored[ChangeType.User][1]);
    }

    [Fact]
    public async Task TailUpdates_AreCheckedOutOnce()
    {
        var cache = NewCache().GetRequiredService<IDataCacheService>();
        await cache.AddPreviousTailUpdatesAsync([new TailUpdate("g1", "m1", "member", ChangeType.Group), new TailUpdate("g2", "m2", "member", ChangeType.Group)]);

        // Checking out g1 returns its update and removes it. A second checkout for g1 is then
        // empty, while g2's update is still there.
        Assert.Equal("m1", Assert.Single(await cache.CheckoutPreviousTailUpdatesAsync("member", ["g1"])).Value);
        Assert.Empty(await cache.CheckoutPreviousTailUpdatesAsync("member", ["g1"]));
        Assert.Single(await cache.CheckoutPreviousTailUpdatesAsync("member", ["g2"]));
    }

    [Fact]
    public async Task OutboundChanges_DropAFieldUnchangedSinceTheLastPass()
    {
        var objects = NewCache().GetRequiredService<IObjectDataService>();
        // This local builder makes the same group each time; only the name varies, and the
        // description stays "same".
        ChangeEnvelope<GroupField> Group(string name) => new()
        {
            ObjectIdentifier = new ObjectIdentifier("g1", "guid", [1], "S-1-5-21-1"),
            Envelopes = new Dictionary<GroupField, ChangeValueEnvelope>
            {
                [GroupField.Name] = new(new GenericChangeValue<string>(name)),
                [GroupField.Description] = new(new GenericChangeValue<string>("same"))
            }
        };

        // The first pass has no earlier state, so both fields come back.
        Assert.Equal(2, Assert.Single(await objects.ProcessOutboundChangesAsync([Group("a")])).Envelopes.Count);
        // On the second pass only the changed name remains. The description equals what was stored
        // last time, so it is dropped.
        Assert.Equal([GroupField.Name], Assert.Single(await objects.ProcessOutboundChangesAsync([Group("b")])).Envelopes.Keys);
    }
}
