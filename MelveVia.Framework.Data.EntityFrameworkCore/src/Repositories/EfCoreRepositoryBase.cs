/*
 * Generic base for a repository over one entity set of a DbContext. Subclasses supply the
 * queryable set, a way to read an entity's key, and predicates for one key or several. The base
 * builds reads, checked adds and updates, and bulk deletes on top of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MelveVia.Framework.Data.Api.Exceptions;
using Microsoft.EntityFrameworkCore;

namespace MelveVia.Framework.Data.EntityFrameworkCore.Repositories
{
    /// <summary>
    /// Reads and writes one entity set of a DbContext; each write saves at once.
    /// </summary>
    public abstract class EfCoreRepositoryBase<TEntity, TKey, TContext>
        where TEntity : class
        where TContext : DbContext
    {
        protected EfCoreRepositoryBase(TContext context)
        {
            Context = context;
        }

        protected TContext Context { get; }

        protected abstract IQueryable<TEntity> SelectDbSet(TContext context);

        protected abstract TKey SelectKey(TEntity entity);

        protected abstract Expression<Func<TEntity, bool>> KeyPredicate(TKey key);

        protected abstract Expression<Func<TEntity, bool>> KeyContainsPredicate(TKey[] keys);

        public async Task<IEnumerable<TEntity>> GetAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await SelectDbSet(Context).Where(predicate).ToArrayAsync();
        }

        /// <summary>
        /// Entities whose key is already set must not exist yet; unset keys are generated.
        /// </summary>
        public async Task<TEntity[]> AddManyAsync(params TEntity[] entities)
        {
            // Only keys that differ from default(TKey) are checked; for int keys [0, 5, 7], only 5
            // and 7 are looked up. If no key is set, the query is skipped.
            var keys = entities.Select(SelectKey).Where(key => !EqualityComparer<TKey>.Default.Equals(key, default)).ToArray();
            // Only the first matching entity is fetched, so the exception names one clashing key
            // even if several exist.
            var existing = keys.Length == 0 ? null : await SelectDbSet(Context).Where(KeyContainsPredicate(keys)).FirstOrDefaultAsync();
            if (existing != null)
                throw new DuplicateEntityKeyException<TKey>(SelectKey(existing));

            Context.AddRange(entities);
            await Context.SaveChangesAsync();
            return entities;
        }

        public async Task UpdateManyAsync(TEntity[] entities)
        {
            foreach (var entity in entities)
            {
                // One existence query runs per entity. The first missing key throws before
                // anything is marked for update, so nothing is saved.
                if (!await SelectDbSet(Context).AnyAsync(KeyPredicate(SelectKey(entity))))
                    throw new EntityKeyNotExistsException<TKey>(SelectKey(entity));
            }

            Context.UpdateRange(entities);
            await Context.SaveChangesAsync();
        }

        public async Task DeleteAsync(Expression<Func<TEntity, bool>> predicate)
        {
            // ExecuteDeleteAsync deletes in the database directly, bypassing the change tracker
            // and SaveChanges, so entities already tracked by Context are left as they are.
            await SelectDbSet(Context).Where(predicate).ExecuteDeleteAsync();
        }

        public Task DeleteAsync(TKey[] keys)
        {
            return DeleteAsync(KeyContainsPredicate(keys));
        }

        public async Task Truncate()
        {
            // Deletes every row SelectDbSet yields, so a subclass that filters its set limits this
            // to those rows.
            await SelectDbSet(Context).ExecuteDeleteAsync();
        }
    }
}
