using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.Framework.DirectoryServices.Api.Proxies;

namespace MelveVia.ADSync.DirectoryServices.Factories
{
    /// <summary>
    /// The variables an inbound template can reference: the change's items, then the entry's
    /// attributes, then the LDAP service as LdapQuery. A name already taken keeps its first value,
    /// so an item of the change wins over the entry's attribute of the same name.
    /// </summary>
    internal static class VelocityContextFactory
    {
        private static readonly Regex NotInName = new("[^A-Za-z0-9_]");

        public static IDictionary<string, object> Create<T>(InboundVelocityMappingContext<T> context, IDirectoryEntryProxy entry) where T : Enum
        {
            var variables = new Dictionary<string, object>();

            foreach (var item in context.ChangeValue.Items)
            {
                variables.TryAdd(ToName(item.Key), item.Value);
            }

            foreach (var (attribute, values) in entry.ToDictionary())
            {
                variables.TryAdd(ToName(attribute), values.Length == 1 ? values[0] : values);
            }

            variables.TryAdd("LdapQuery", context.LdapService);

            return variables;
        }

        /// <summary>
        /// A key becomes a template name by dropping "@" and "$" and turning every other character
        /// a name can't hold into "_": "@FirstName" gives FirstName, "$All@Emails:work" gives
        /// AllEmails_work, "Primary.Phone.mobile" gives Primary_Phone_mobile.
        /// </summary>
        private static string ToName(string key) => NotInName.Replace(key.Replace("@", string.Empty).Replace("$", string.Empty), "_");
    }
}
