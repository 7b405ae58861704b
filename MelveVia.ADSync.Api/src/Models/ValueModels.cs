using System.Text.RegularExpressions;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    public class ObjectSidString
    {
        public string Value { get; set; }
    }

    public class Password
    {
        public PasswordType Type { get; set; }
        public string Value { get; set; }
    }

    public class VelocityItem
    {
        private static readonly Regex NotInName = new("[^A-Za-z0-9_]");

        public string Key { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// The name a template knows a key by: without "@" and "$", every other character a name
        /// can't hold as "_". "@FirstName" gives FirstName, "$All@Emails:work" AllEmails_work,
        /// "Primary.Phone.mobile" Primary_Phone_mobile.
        /// </summary>
        public static string ToTemplateName(string key) => NotInName.Replace(key.Replace("@", string.Empty).Replace("$", string.Empty), "_");
    }
}
