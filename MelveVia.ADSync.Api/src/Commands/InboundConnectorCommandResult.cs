/*
 * Result that carries only a string Content, which is null until set.
 */
using MelveVia.Framework.Api.Commands;

namespace MelveVia.ADSync.Api.Commands
{
    public class InboundConnectorCommandResult : ICommandResult
    {
        public InboundConnectorCommandResult() { }

        private string content;

        public string Content { get => content; set => content = value; }
    }
}
