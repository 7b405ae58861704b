using MelveVia.Framework.Extensions;
using System.Net;

namespace MelveVia.ADSync.Manage.Helpers
{
  internal static class HostHelper
  {
    internal static string ResolveHostName(string host)
    {
      var result = host;

      if (IPAddress.TryParse(host, out var address))
      {
        var entry = Dns.GetHostEntry(address);

        result = entry.HostName.IsNotNullOrEmpty()
          ? entry.HostName
          : address.ToString();
      }

      return result;
    }
  }
}
