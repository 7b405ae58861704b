/*
 * Runs the Manage queue against a real Sqlite file. It migrates the schema, then maps five groups
 * to QueueRecords under one execution id and queues them. It then reads them back in pages sized
 * for two records, deleting each page after reading it, until nothing remains. It checks the page
 * sizes and that every group came back exactly once.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Sqlite.Extensions;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Conversion;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace MelveVia.ADSync.Tests.Manage;

public class ManageQueueServiceTests
{
    [Fact]
    public async Task QueuedGroups_AreHandedBackPageByPage_UntilNoneRemain()
    {
        var provider = new ServiceCollection()
            .AddSingleton(Serilog.Core.Logger.None as ILogger)
            .AddSqliteData(new ConfigurationBuilder().Build(), Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db"))
            .AddAdSyncManageConnector(new ConfigurationBuilder().Build())
            .BuildServiceProvider().CreateScope().ServiceProvider;
        // The migration must run before the queue is used, so that its tables exist.
        await provider.GetRequiredService<IDataMigrateCommandHandler>().ExecuteAsync(new DataMigrateCommand());
        var mapper = provider.GetRequiredService<IMapper>();
        var queue = provider.GetRequiredService<IManageQueueService>();
        var run = Guid.NewGuid();
        var names = Enumerable.Range(1, 5).Select(i => $"CN=Group {i},DC=example,DC=test").ToArray();
        var records = names.Select(name => mapper.Map<QueueRecord>(new QueueRecordConversionContext<ManageGroup>
            { ExecutionId = run, RecordType = QueueRecordType.Group, Object = new ManageGroup { DistinguishedName = name } })).ToArray();
        await queue.AddToQueueAsync(records);

        // Each call takes a page of two and deletes it, as the next GroupPage's deletePageId does.
        var action = new ManageAction { ExecutionId = run, PageSize = 2 * records[0].SizeBytes };
        var pages = new List<string[]>();
        do
        {
            // A fresh result per call, because the queue writes the PageId of the page it returned
            // into it.
            var result = new ManageResult();
            pages.Add((await queue.GetObjectsFromQueueAsync<ManageGroup>(QueueRecordType.Group, run, action, result)).Select(g => g.DistinguishedName).ToArray());
            await queue.DeletePageAsync(run, result.PageId!.Value);
        } while (await queue.GetRemainingCountAsync(QueueRecordType.Group, run) > 0 && pages.Count < 10);

        // Five records at two per page give pages of 2, 2 and 1.
        Assert.Equal(new[] { 2, 2, 1 }, pages.Select(p => p.Length));
        // Sorting ignores the order within and across pages; "Group 1" to "Group 5" already sort
        // in array order.
        Assert.Equal(names, pages.SelectMany(p => p).Order());
    }
}
