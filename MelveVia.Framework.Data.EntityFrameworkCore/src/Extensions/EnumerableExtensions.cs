using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace MelveVia.Framework.Data.EntityFrameworkCore.Extensions
{
    /// <summary>
    /// Contains custom extension methods for IEnumerable.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Sets the state of the entities where all matched.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TContext">The type of the context.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="predicate">The predicate.</param>
        /// <param name="context">The context.</param>
        /// <param name="state">The state.</param>
        [ExcludeFromCodeCoverage]
        public static void SetStateWhereAll<TSource, TTarget, TContext>(
            this IEnumerable<TSource> source,
            IEnumerable<TTarget> target,
            Func<TSource, TTarget, bool> predicate,
            TContext context,
            EntityState state = EntityState.Deleted)
            where TContext : DbContext
        {
            // An empty target matches every source item, because All returns true on an empty
            // sequence. The target is enumerated again for each source item, so a lazy query is
            // re-run each time.
            foreach (var item in source.Where(s => target.All(t => predicate(s, t))))
            {
                // The cast selects the non-generic Entry overload, so TSource needs no class
                // constraint. Setting the state attaches an untracked item to the context.
                context.Entry((object)item).State = state;
            }
        }
    }
}
