/*
 * Gives the shared EF Core repository base the ChangedIdentifiers set, plus the ways to read and
 * match its long key.
 */
namespace MelveVia.ADSync.Data.EF.Sqlite.Repositories;

using System;
using System.Linq;
using System.Linq.Expressions;
using MelveVia.Framework.Data.EntityFrameworkCore.Repositories;
using MelveVia.ADSync.Data.EF.Models;

/// <summary>
/// Maps the shared repository base onto ChangedIdentifiers, keyed by the long ChangedIdentifierId.
/// </summary>
internal class ChangedIdentifierRepository : EfCoreRepositoryBase<ChangedIdentifierEntity, long, DatabaseContext>, IChangedIdentifierRepository
{
    public ChangedIdentifierRepository(DatabaseContext context) : base(context) { }

    protected override IQueryable<ChangedIdentifierEntity> SelectDbSet(DatabaseContext context) => context.ChangedIdentifiers;

    protected override long SelectKey(ChangedIdentifierEntity entity) => entity.ChangedIdentifierId;

    /// <summary>
    /// Returned as an expression tree rather than a delegate, so that EF Core can translate the
    /// comparison into SQL instead of filtering in memory.
    /// </summary>
    protected override Expression<Func<ChangedIdentifierEntity, bool>> KeyPredicate(long key) => entity => entity.ChangedIdentifierId == key;

    /// <summary>
    /// For keys {1, 2, 3}, this keeps the rows whose ChangedIdentifierId is one of the three; EF
    /// Core turns the array Contains into a SQL IN test.
    /// </summary>
    protected override Expression<Func<ChangedIdentifierEntity, bool>> KeyContainsPredicate(long[] keys) => entity => keys.Contains(entity.ChangedIdentifierId);
}
