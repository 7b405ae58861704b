/*
 * Contract for a handler that runs a typed query and asynchronously returns its typed result.
 */
using System.Threading.Tasks;

namespace MelveVia.Framework.Api.Queries
{
    public interface IQueryHandler<in TQuery, TResult>
      where TQuery : IQuery
      where TResult : IQueryResult
    {
        ValueTask<TResult> ExecuteAsync(TQuery query);
    }
}
