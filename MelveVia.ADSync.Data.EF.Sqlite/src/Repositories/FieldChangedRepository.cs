/*
 * Gives the shared EF Core repository base the FieldChanges set, plus the hooks for reading and
 * matching its long FieldChangeId.
 */
namespace MelveVia.ADSync.Data.EF.Sqlite.Repositories;

using System;
using System.Linq;
using System.Linq.Expressions;
using MelveVia.Framework.Data.EntityFrameworkCore.Repositories;
using MelveVia.ADSync.Data.EF.Models;

/// <summary>
/// Maps the shared repository base onto FieldChanges, keyed by the long FieldChangeId.
/// </summary>
internal class FieldChangedRepository : EfCoreRepositoryBase<FieldChangedEntity, long, DatabaseContext>, IFieldChangedRepository
{
    public FieldChangedRepository(DatabaseContext context) : base(context) { }

    protected override IQueryable<FieldChangedEntity> SelectDbSet(DatabaseContext context) => context.FieldChanges;

    /// <summary>
    /// The base reads an entity's key through this method, so it must return the same column that
    /// the two predicates compare.
    /// </summary>
    protected override long SelectKey(FieldChangedEntity entity) => entity.FieldChangeId;

    protected override Expression<Func<FieldChangedEntity, bool>> KeyPredicate(long key) => entity => entity.FieldChangeId == key;

    /// <summary>
    /// An empty keys array matches no rows.
    /// </summary>
    protected override Expression<Func<FieldChangedEntity, bool>> KeyContainsPredicate(long[] keys) => entity => keys.Contains(entity.FieldChangeId);
}
