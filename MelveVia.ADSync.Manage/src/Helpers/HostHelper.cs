/*
 * Replaces an IP address with its host name from a reverse DNS lookup. Any other text is returned
 * unchanged.
 */
using MelveVia.Framework.Extensions;
using System.Net;
using System.Net.Sockets;

namespace MelveVia.ADSync.Manage.Helpers
{
  internal static class HostHelper
  {
    internal static string ResolveHostName(string host)
    {
      var result = host;

      if (IPAddress.TryParse(host, out var address))
      {
        try
        {
          var entry = Dns.GetHostEntry(address);

          // An entry with an empty host name falls back to the address text, so the result is
          // never empty for a valid address.
          result = entry.HostName.IsNotNullOrEmpty()
            ? entry.HostName
            : address.ToString();
        }
        catch (SocketException)
        {
          // An address with no reverse DNS entry keeps its text.
          result = address.ToString();
        }
      }

      return result;
    }
  }
}
