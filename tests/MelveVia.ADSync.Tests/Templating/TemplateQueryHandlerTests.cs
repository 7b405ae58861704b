/*
 * Evaluates templates through the templating service, with givenName and sn injected. It checks
 * that both $name and ${name} references are replaced, and that a directive the engine rejects
 * raises TemplateEvaluationException.
 */
using MelveVia.Framework.Templating;
using MelveVia.Framework.Templating.Api.Exceptions;
using MelveVia.Framework.Templating.Api.Queries;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.Templating;

public class TemplateQueryHandlerTests
{
    private readonly ITemplateQueryHandler _handler = new ServiceCollection().AddTemplating()
        .BuildServiceProvider().GetRequiredService<ITemplateQueryHandler>();

    /// <summary>
    /// AsTask turns the handler's ValueTask into a Task, so Assert.ThrowsAsync can take it.
    /// </summary>
    private Task<TemplateQueryResult> Evaluate(string template) => _handler.ExecuteAsync(new TemplateQuery
    {
        Template = template,
        InjectedObjects = new Dictionary<string, object> { ["givenName"] = "Ada", ["sn"] = "Lovelace" }
    }).AsTask();

    [Fact]
    public async Task EvaluatesTemplateWithInjectedObjects()
    {
        var result = await Evaluate("$givenName ${sn}!");

        Assert.Equal("Ada Lovelace!", result.Value);
    }

    [Fact]
    public async Task TemplateTheEngineRejectsRaisesTemplateEvaluationException()
    {
        await Assert.ThrowsAsync<TemplateEvaluationException>(() => Evaluate("#bogus($sn)"));
    }
}
