/*
 * Repository contracts for the four tables, all keyed by long. The three plain ones add nothing to
 * IRepository, while the queue one adds size and count queries scoped to a record type and an
 * execution.
 */
namespace MelveVia.ADSync.Data.EF.Sqlite.Repositories;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Models;

/// <summary>
/// The members of the shared repository base that the data services call.
/// </summary>
public interface IRepository<TEntity, TKey>
{
    Task<IEnumerable<TEntity>> GetAsync(Expression<Func<TEntity, bool>> predicate);
    /// <summary>
    /// Because of params, callers can pass entities one at a time or as a single array.
    /// </summary>
    Task<TEntity[]> AddManyAsync(params TEntity[] entities);
    Task UpdateManyAsync(TEntity[] entities);
    Task DeleteAsync(Expression<Func<TEntity, bool>> predicate);
    Task DeleteAsync(TKey[] keys);
    Task Truncate();
}

public interface IChangedIdentifierRepository : IRepository<ChangedIdentifierEntity, long> { }

public interface IPreviousTailUpdateRepository : IRepository<PreviousTailUpdateEntity, long> { }

public interface IFieldChangedRepository : IRepository<FieldChangedEntity, long> { }

public interface IQueueRecordRepository : IRepository<QueueRecordEntity, long>
{
    /// <summary>
    /// Returns record Id mapped to size in bytes; QueueRecordDataService passes this to
    /// GetKeysWithinSizeBounds when it builds a page.
    /// </summary>
    Task<IDictionary<long, int>> GetRecordSizesAsync(QueueRecordType type, Guid executionId);
    Task<long> GetRemainingCountAsync(QueueRecordType type, Guid executionId);
    Task<long> GetPageCountAsync(QueueRecordType type, Guid executionId, Guid pageId);
}
