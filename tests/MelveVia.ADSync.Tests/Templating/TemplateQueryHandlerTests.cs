using MelveVia.Framework.Templating;
using MelveVia.Framework.Templating.Api.Exceptions;
using MelveVia.Framework.Templating.Api.Queries;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.Templating;

public class TemplateQueryHandlerTests
{
    private readonly ITemplateQueryHandler _handler = new ServiceCollection().AddTemplating()
        .BuildServiceProvider().GetRequiredService<ITemplateQueryHandler>();

    public class Tool
    {
        public string Name => "tool";

        public string Repeat(string text, long count) => string.Concat(Enumerable.Repeat(text, (int)count));
    }

    private Task<TemplateQueryResult> Evaluate(string template) => _handler.ExecuteAsync(new TemplateQuery
    {
        Template = template,
        InjectedObjects = new Dictionary<string, object>
        {
            ["givenName"] = "Ada",
            ["sn"] = "Lovelace",
            ["manager"] = null,
            ["CollectionMemberOf"] = new[] { "a", "b" },
            ["Person"] = new Dictionary<string, object> { ["dept"] = "R&D" },
            ["Tool"] = new Tool()
        }
    }).AsTask();

    [Theory]
    [InlineData("$givenName ${sn}!", "Ada Lovelace!")]
    [InlineData("$manager|$!manager|$!nothing|${nothing}.x|$sn.nothing", "$manager|||${nothing}.x|$sn.nothing")]
    [InlineData("$Person.dept $Tool.Name", "R&D tool")]
    [InlineData("$Tool.Repeat($givenName, 2) $sn.Substring(0, 4)", "AdaAda Love")]
    [InlineData("#set($full = \"$givenName $sn\")#set($n = 1.5)$full $n", "Ada Lovelace 1.5")]
    [InlineData("#if($manager)m#elseif($givenName == 'Ada' && $sn != 'x')a#else e#end", "a")]
    [InlineData("#if($manager)m#elseif(!($givenName == 'Ada') || $sn == '')x#{else}e#end", "e")]
    [InlineData("#foreach($g in $CollectionMemberOf)[$g]#end$!g", "[a][b]")]
    [InlineData("Room #5\n  #if(true)\n  x\n  #end\n", "Room #5\n  x\n")]
    public async Task EvaluatesTemplateWithInjectedObjects(string template, string expected)
    {
        var result = await Evaluate(template);

        Assert.Equal(expected, result.Value);
    }

    [Fact]
    public async Task UnknownDirectiveRaisesTemplateEvaluationException()
    {
        var exception = await Assert.ThrowsAsync<TemplateEvaluationException>(() => Evaluate("#bogus($sn)"));

        Assert.Contains("#bogus", exception.InnerException!.Message);
    }
}
