using MelveVia.Framework.Api.Queries;

namespace MelveVia.Framework.Templating.Api.Queries;

/// <summary>
/// A Velocity template and the objects it may reference, by name.
/// </summary>
public class TemplateQuery : IQuery
{
    public string Template { get; set; }

    public IDictionary<string, object> InjectedObjects { get; set; }
}
