/*
 * Marker interfaces with no members, tagging query types and their results.
 */
namespace MelveVia.Framework.Api.Queries
{
    public interface IQuery
    {
    }

    public interface IQueryResult
    {
    }
}
