/*
 * Command with no members, so it carries no data beyond its own type.
 */
using MelveVia.Framework.Api.Commands;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Api.Commands
{
    [ExcludeFromCodeCoverage]
    public class DataMigrateCommand : ICommand { }
}
