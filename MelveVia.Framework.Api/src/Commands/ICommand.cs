/*
 * Marker interfaces with no members, tagging command types and their results.
 */
namespace MelveVia.Framework.Api.Commands
{
    public interface ICommand
    {
    }

    public interface ICommandResult
    {
    }
}
