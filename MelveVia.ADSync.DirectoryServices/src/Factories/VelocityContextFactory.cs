using System;
using System.Collections.Generic;
using MelveVia.ADSync.Api.Models;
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
        public static IDictionary<string, object> Create<T>(InboundVelocityMappingContext<T> context, IDirectoryEntryProxy entry) where T : Enum
        {
            var variables = new Dictionary<string, object>();

            foreach (var item in context.ChangeValue.Items)
            {
                variables.TryAdd(VelocityItem.ToTemplateName(item.Key), item.Value);
            }

            foreach (var (attribute, values) in entry.ToDictionary())
            {
                variables.TryAdd(VelocityItem.ToTemplateName(attribute), values.Length == 1 ? values[0] : values);
            }

            variables.TryAdd("LdapQuery", context.LdapService);

            return variables;
        }
    }
}
