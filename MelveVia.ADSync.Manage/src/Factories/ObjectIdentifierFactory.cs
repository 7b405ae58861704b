/*
 * Turns a ManageObjectIdentifier into the API's ObjectIdentifier, splitting the Id around "@" into
 * its two parts.
 */
using System;
using System.Linq;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Factories
{
  internal static class ObjectIdentifierFactory
  {
    public static ObjectIdentifier Create(ManageObjectIdentifier identifier)
    {
      if (identifier == null)
      {
        return null;
      }

      var parts = identifier.Id.Split('@');

      return new ObjectIdentifier(identifier.Id, identifier.DistinguishedName, parts.First(), parts.Length == 2 ? parts.Last() : string.Empty, Array.Empty<byte>(), identifier.ObjectSid, Array.Empty<string>());
    }
  }
}
