/*
 * Turns stored sync results into Base64 name/value pairs for an action's requested return values,
 * looking results up first by change type and then by object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;

namespace MelveVia.ADSync.Manage.Extensions
{
    internal static class ManageActionExtensions
    {
        public static List<ManageNameValuePair> ToResultNameValues(this ManageAction action,
            IDictionary<ChangeType, IDictionary<string, IDictionary<string, object[]>>> resultNameValues, ChangeType changeType, string adSyncObject)
        {
            var pairs = new List<ManageNameValuePair>();
            // The changeType key must exist in resultNameValues; a missing object entry returns no
            // pairs.
            if (!resultNameValues[changeType].TryGetValue(adSyncObject, out var result))
            {
                return pairs;
            }

            // A null ReturnValues list yields nothing, and requested names without a result are
            // skipped.
            foreach (var returnValue in action.ReturnValues?.Select(r => r.Value) ?? new List<string>())
            {
                if (!result.TryGetValue(returnValue, out var resultValue))
                {
                    continue;
                }

                // Each stored value becomes its own pair: byte arrays are Base64-encoded directly
                // and anything else through its UTF-8 string form, so 42 becomes "42" and then
                // "NDI=".
                foreach (var value in resultValue)
                {
                    if (value is byte[] bytes)
                    {
                        pairs.Add(new ManageNameValuePair { Name = returnValue, Value = System.Convert.ToBase64String(bytes) });
                    }
                    else
                    {
                        pairs.Add(new ManageNameValuePair
                            {Name = returnValue, Value = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(value.ToString() ?? string.Empty))});
                    }
                }
            }
            return pairs;
        }
    }
}
