/*
 * A query handler type bound to TemplateQuery and its TemplateQueryResult.
 */
using MelveVia.Framework.Api.Queries;

namespace MelveVia.Framework.Templating.Api.Queries;

public interface ITemplateQueryHandler : IQueryHandler<TemplateQuery, TemplateQueryResult>
{
}
