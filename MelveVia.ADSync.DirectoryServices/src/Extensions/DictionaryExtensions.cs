/*
 * Builds the variable set a Velocity template sees for one directory object. Each requested
 * attribute gets four variables, and the LDAP query service is added under "LdapQuery".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.DirectoryServices.Services;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class DictionaryExtensions
    {
        internal static IDictionary<string, object> ToVelocityInjectedObjects(this IDictionary<string, string[]> source, IVelocityLdapService velocityLdapService, string[] populatedAttributes)
        {
            var injectedObjects = new Dictionary<string, object>();

            foreach (var attribute in populatedAttributes)
            {
                // Attributes that are absent or have no values are passed as null, so all four
                // variables still exist but are null.
                injectedObjects.AddVariablesForAttribute(attribute, source.TryGetValue(attribute, out var value) && value.HasItems() ? value : null);
            }

            // Add throws if a requested attribute already produced a "LdapQuery" key, and it
            // throws the same way on any duplicate attribute name.
            injectedObjects.Add("LdapQuery", velocityLdapService);

            return injectedObjects;
        }

        private static void AddVariablesForAttribute(this IDictionary<string, object> source, string field, string[] value)
        {
            var titleCasedField = field.UpperCaseFirstLetter();
            // For "mail" with ["a"], the variables are mail="a", CollectionMail=["a"],
            // SingleMail="a" and LastMail="a". With ["a","b"], mail holds the whole array,
            // SingleMail is "a" and LastMail is "b".
            source.Add(field, value?.Length != 1 ? value : value?.First());
            source.Add($"Collection{titleCasedField}", value);
            source.Add($"Single{titleCasedField}", value != null ? value.First() : null);
            source.Add($"Last{titleCasedField}", value != null ? value.Last() : null);
        }
    }
}
