/*
 * The result of a template query, carrying its text in Value.
 */
using MelveVia.Framework.Api.Queries;

namespace MelveVia.Framework.Templating.Api.Queries;

public class TemplateQueryResult : IQueryResult
{
    public string Value { get; set; }
}
