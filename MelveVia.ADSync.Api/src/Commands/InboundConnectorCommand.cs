/*
 * Command that carries a string body and headers, where each header name maps to an array of
 * values. Both start null.
 */
using MelveVia.Framework.Api.Commands;
using System.Collections.Generic;

namespace MelveVia.ADSync.Api.Commands
{
    public class InboundConnectorCommand : ICommand
    {
        string content;
        IDictionary<string, string[]> headers;

        public InboundConnectorCommand() { }

        public string Content { get => content; set => content = value; }
        public IDictionary<string, string[]> Headers { get => headers; set => headers = value; }
    }
}
