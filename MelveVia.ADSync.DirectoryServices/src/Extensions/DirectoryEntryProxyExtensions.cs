/*
 * Applies one mapping's rendered value to a directory entry according to the mapping's ModType:
 * "append" replaces the attribute with the value split into parts, "add" adds one value, "clear"
 * empties the attribute, and "increment" adds one to a number. Any other ModType leaves the entry
 * untouched. Nothing here commits, so the caller must commit the changes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class DirectoryEntryProxyExtensions
    {
        internal static void UpdateDirectoryEntry(this IDirectoryEntryProxy source, VelocityMapping field, string value)
        {
            switch (field.ModType)
            {
                case "append":
                    // The attribute is cleared first, so "append" replaces the content, and an
                    // empty value leaves the attribute empty.
                    source.TryClearProperty(field.Name);

                    if (value.IsNotNullOrEmpty())
                    {
                        source.AddMultiValued(field, value);
                    }
                    break;

                case "add":
                    source.AddPropertyValue(field.Name, value);
                    break;

                // When modifying attributes that need to be cleared do not reset to empty
                case "clear":
                    source.TryClearProperty(field.Name);
                    break;

                case "increment":
                    // A missing or non-numeric current value counts as 0, so the first increment
                    // writes 1 and "41" becomes 42.
                    if (!long.TryParse(source.GetPropertyValues(field.Name).FirstOrDefault() ?? "0", out var number))
                    {
                        number = 0;
                    }

                    number++;
                    source.TryClearProperty(field.Name);
                    source.AddPropertyValue(field.Name, number);
                    break;
            }
        }

        internal static void AddMultiValued(this IDirectoryEntryProxy source, VelocityMapping field, string value)
        {
            // With no split pattern, the whole value is stored as a single value.
            if (field.Multivalued.IsNullOrEmpty())
            {
                source.AddPropertyValue(field.Name, value);
                return;
            }

            // Multivalued is a regular expression pattern. With ";" and "a;;b" the parts are "a",
            // "" and "b". The empty part is stored only when EmptyAllowed is set.
            var splitValues = Regex.Split(value, field.Multivalued);
            foreach (var valuePart in splitValues)
            {
                var modifiedValue = valuePart;
                modifiedValue = field.TrimValueWhitespace(modifiedValue);
                // The trimmed part is what gets stored.
                if (!modifiedValue.IsNullOrEmpty() || field.EmptyAllowed)
                {
                    source.AddPropertyValue(field.Name, modifiedValue);
                }
            }
        }
    }
}
