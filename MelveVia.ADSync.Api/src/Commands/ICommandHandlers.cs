/*
 * Binds each command type to a handler interface through the framework's ICommandHandler, and adds
 * a result type where the command has one. The generic handlers take an enum T for the fields the
 * command works on. The data-migrate and outbound-result handlers declare no result type.
 */
using System;
using MelveVia.Framework.Api.Commands;

namespace MelveVia.ADSync.Api.Commands
{
    public interface IDataMigrateCommandHandler : ICommandHandler<DataMigrateCommand>
    {
    }

    public interface IInboundChangeCommandHandler : ICommandHandler<InboundChangeCommand, InboundChangeCommandResult>
    {
    }

    public interface IProcessInboundChangesCommandHandler<T> : ICommandHandler<ProcessInboundChangesCommand<T>, ProcessInboundChangesCommandResult>
        where T : Enum
    {
    }

    public interface IUpdateOutboundResultCommandHandler<T> : ICommandHandler<UpdateOutboundResultCommand<T>>
        where T : Enum
    {
    }

    public interface IInboundConnectorCommandHandler : ICommandHandler<InboundConnectorCommand, InboundConnectorCommandResult>
    {
    }
}
