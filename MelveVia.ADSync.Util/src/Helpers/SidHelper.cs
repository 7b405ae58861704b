using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api.Constants;

namespace MelveVia.ADSync.Util.Helpers
{
	public static class SidHelper
	{
		/// <summary>
		/// The objectSid of a search result, whose values are its bytes as decimal text, as an
		/// S-1-... string; null when it is missing or not a SID.
		/// </summary>
		public static string GetSsidStringFromLdapStringArraySafe(IDictionary<string, string[]> entry)
		{
			if (entry == null || !entry.TryGetValue(Attributes.ObjectSid, out var values) || values == null
				|| !values.All(value => byte.TryParse(value, out _)))
			{
				return null;
			}
			return GetSsidStringFromLdapStringArraySafe(values.Select(byte.Parse).ToArray());
		}

		/// <summary>A binary SID as an S-1-... string; null when the bytes are not a SID.</summary>
		public static string GetSsidStringFromLdapStringArraySafe(byte[] sid)
		{
			if (sid == null || sid.Length < 8 || sid.Length != 8 + sid[1] * 4)
			{
				return null;
			}

			long authority = 0;
			for (var i = 2; i < 8; i++)
			{
				authority = (authority << 8) | sid[i];
			}

			var parts = new List<string> { "S", sid[0].ToString(), authority.ToString() };
			for (var i = 0; i < sid[1]; i++)
			{
				parts.Add(BitConverter.ToUInt32(sid, 8 + i * 4).ToString());
			}
			return string.Join("-", parts);
		}
	}
}
