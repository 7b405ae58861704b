/*
 * Adapts a generic EF Core repository base to previous-tail-update records keyed by a long id,
 * supplying their entity set, how to read an entity's key, and filters matching one key or
 * several.
 */
namespace MelveVia.ADSync.Data.EF.Sqlite.Repositories;

using System;
using System.Linq;
using System.Linq.Expressions;
using MelveVia.Framework.Data.EntityFrameworkCore.Repositories;
using MelveVia.ADSync.Data.EF.Models;
using Microsoft.EntityFrameworkCore;

internal class PreviousTailUpdateRepository : EfCoreRepositoryBase<PreviousTailUpdateEntity, long, DatabaseContext>, IPreviousTailUpdateRepository
{
    public PreviousTailUpdateRepository(DatabaseContext context) : base(context) { }

    protected override IQueryable<PreviousTailUpdateEntity> SelectDbSet(DatabaseContext context) => context.PreviousTailUpdates;

    protected override long SelectKey(PreviousTailUpdateEntity entity) => entity.PreviousTailUpdateId;

    /// <summary>
    /// Built as an expression tree rather than a delegate, so EF Core can translate it into the
    /// database query.
    /// </summary>
    protected override Expression<Func<PreviousTailUpdateEntity, bool>> KeyPredicate(long key) => entity => entity.PreviousTailUpdateId == key;

    /// <summary>
    /// The keys array is captured by the expression; if it is empty, no entity matches.
    /// </summary>
    protected override Expression<Func<PreviousTailUpdateEntity, bool>> KeyContainsPredicate(long[] keys) => entity => keys.Contains(entity.PreviousTailUpdateId);
}
