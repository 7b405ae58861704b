/*
 * Describes a filter by integer id and name, together with a seed bookmark string.
 */
using MelveVia.ADSync.Api.Models;
using Destructurama.Attributed;

namespace MelveVia.ADSync.Api.Models
{
    public interface IChangedFilter
    {
        int FilterId { get; set; }
        string Name { get; set; }

        string SeedBookmark { get; set; }
    }
}
