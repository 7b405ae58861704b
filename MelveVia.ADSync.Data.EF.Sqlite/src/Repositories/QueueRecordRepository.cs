/*
 * Queries queue records for one execution through EF Core, reporting the sizes and count of
 * records of a type that are not yet assigned to a page, and counting the records in a given page.
 * The overrides at the end supply the table, an entity's key and the single-key and multi-key
 * filters for the base repository.
 */
namespace MelveVia.ADSync.Data.EF.Sqlite.Repositories
{
    using MelveVia.ADSync.Api.Values;
    using MelveVia.ADSync.Data.EF.Models;
    using MelveVia.Framework.Data.EntityFrameworkCore.Repositories;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    internal class QueueRecordRepository
        : EfCoreRepositoryBase<QueueRecordEntity, long, DatabaseContext>
        , IQueueRecordRepository
    {
        public QueueRecordRepository(DatabaseContext context)
            : base(context)
        {
        }

        public async Task<IDictionary<long, int>> GetRecordSizesAsync(QueueRecordType type, Guid executionId)
        {
            // Only Id and SizeBytes are read from the database, and the dictionary is built in
            // memory. For example, unpaged records 7 and 9 of 100 and 250 bytes give {7: 100, 9:
            // 250}. No matches give an empty dictionary.
            return (await this.Context.QueueRecords
                .Where(e => e.RecordType == type && e.ExecutionId == executionId && e.PageId == null)
                .Select(e => new { e.Id, e.SizeBytes })
                .ToArrayAsync())
                .ToDictionary(e => e.Id, e => e.SizeBytes);
        }

        public async Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId)
        {
            return await Context.QueueRecords
                .Where(e => e.RecordType == type && e.ExecutionId == executionId && e.PageId == null)
                .LongCountAsync();
        }

        public async Task<long> GetPageCountAsync(QueueRecordType type, Guid executionId, Guid pageId)
        {
            // The filter matches on execution and page only, so records of any type in that page
            // are counted.
            return await Context.QueueRecords
                .Where(e => e.ExecutionId == executionId && e.PageId == pageId)
                .LongCountAsync();
        }

        protected override IQueryable<QueueRecordEntity> SelectDbSet(DatabaseContext context)
        {
            return context.QueueRecords;
        }

        protected override long SelectKey(QueueRecordEntity entity)
        {
            return entity.Id;
        }

        protected override Expression<Func<QueueRecordEntity, bool>> KeyPredicate(long key)
        {
            return e => e.Id == key;
        }

        protected override Expression<Func<QueueRecordEntity, bool>> KeyContainsPredicate(long[] keys)
        {
            // EF Core translates this Contains into an SQL IN filter over the given ids.
            return e => keys.Contains(e.Id);
        }
    }
}
