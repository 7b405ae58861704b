/*
 * Small extension helpers: a null-tolerant host lookup on a domain, tests on a change envelope's
 * action and values, and escaping of an RDN value.
 */
using System;
using System.Linq;
using System.Text;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Util.Extensions
{
	public static class DomainDetailsExtensions
	{
		/// <summary>
		/// A null domain and a null Hosts array both give an empty array, so callers can loop
		/// without checks.
		/// </summary>
		public static HostDetails[] GetHostDetails(this DomainDetails domain) => domain?.Hosts ?? Array.Empty<HostDetails>();
	}

	public static class ChangeEnvelopeExtensions
	{
		public static bool IsNotDeleted<T>(this ChangeEnvelope<T> change) where T : Enum =>
			change.ActionType != ChangeActionType.Deletion;

		/// <summary>True when every value the change carries is a password.</summary>
		public static bool IsPasswordOnly<T>(this ChangeEnvelope<T> change) where T : Enum =>
			change.Envelopes?.Count > 0 && change.Envelopes.Values.All(envelope => envelope.ChangeValue is PasswordChangeValue);
	}

	public static class LdapStringExtensions
	{
		/// <summary>Escapes a value for use as an RDN value in a distinguished name.</summary>
		public static string EscapeLdapName(this string name)
		{
			// Null and empty input are returned as they are.
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}

			var escaped = new StringBuilder();
			for (var i = 0; i < name.Length; i++)
			{
				var c = name[i];
				// Example: ' a,b ' becomes '\ a\,b\ ', since the leading space, the comma and the
				// trailing space each get one backslash. A lone space gets only one backslash,
				// because the conditions are joined with ||.
				if ("\\,+\"<>;=".IndexOf(c) >= 0 || (i == 0 && (c == '#' || c == ' ')) || (i == name.Length - 1 && c == ' '))
				{
					escaped.Append('\\');
				}
				escaped.Append(c);
			}
			return escaped.ToString();
		}
	}
}
