/*
 * Binds ChangedQuery to a handler returning a ChangedQueryResult for enum T.
 */
using System;
using MelveVia.Framework.Api.Queries;

namespace MelveVia.ADSync.Api.Queries
{
    public interface IChangedQueryHandler<T> : IQueryHandler<ChangedQuery, ChangedQueryResult<T>>
        where T : Enum
    {
    }
}
