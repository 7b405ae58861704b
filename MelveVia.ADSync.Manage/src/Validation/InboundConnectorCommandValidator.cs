/*
 * Rejects an inbound connector command unless its headers contain the API key header name,
 * compared case-insensitively; the failure message is that header name.
 */
using System;
using MelveVia.ADSync.Api.Commands;
using MelveVia.Framework.Extensions;
using FluentValidation;

namespace MelveVia.ADSync.Manage.Validation
{
  using Str = Resources.Strings;
  internal class InboundConnectorCommandValidator : AbstractValidator<InboundConnectorCommand>
  {
    public InboundConnectorCommandValidator()
    {
      RuleFor( x => x.Headers ).Must( x => x.ContainsKey( Str.Common.HeaderApiKey, StringComparison.InvariantCultureIgnoreCase ) ).WithMessage( Str.Common.HeaderApiKey );
    }
  }
}
