/*
 * Wraps an action so a using block runs it on dispose; each Dispose call runs it again.
 */
namespace MelveVia.Framework.Actions;

/// <summary>Runs an action when disposed.</summary>
public class OnDisposeAction : IDisposable
{
    private readonly Action _action;

    public OnDisposeAction(Action action) => _action = action;

    public void Dispose() => _action();
}
