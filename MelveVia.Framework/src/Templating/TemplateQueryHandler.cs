using MelveVia.Framework.Templating.Api.Exceptions;
using MelveVia.Framework.Templating.Api.Queries;
using Velocity;

namespace MelveVia.Framework.Templating;

/// <summary>
/// Evaluates the template with the injected objects through the Velocity engine; a template the
/// engine rejects raises <see cref="TemplateEvaluationException"/>.
/// </summary>
internal class TemplateQueryHandler : ITemplateQueryHandler
{
    public ValueTask<TemplateQueryResult> ExecuteAsync(TemplateQuery query)
    {
        try
        {
            return ValueTask.FromResult(new TemplateQueryResult { Value = VelocityEngine.Evaluate(query.Template, query.InjectedObjects) });
        }
        catch (VelocityException e)
        {
            throw new TemplateEvaluationException(query.Template, e);
        }
    }
}
