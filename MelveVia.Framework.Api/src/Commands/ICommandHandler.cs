/*
 * Contracts for handlers that execute a command, either with no result or returning a typed
 * command result.
 */
using System.Threading.Tasks;

namespace MelveVia.Framework.Api.Commands
{
    public interface ICommandHandler<in TCommand> where TCommand : ICommand
    {
        Task ExecuteAsync(TCommand command);
    }

    public interface ICommandHandler<in TCommand, TResult>
      where TCommand : ICommand
      where TResult : ICommandResult
    {
        ValueTask<TResult> ExecuteAsync(TCommand command);
    }
}
