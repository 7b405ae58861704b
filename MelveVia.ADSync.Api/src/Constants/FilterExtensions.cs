using System;
using System.Linq;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.Fields;

namespace MelveVia.ADSync.Api.Constants
{
    public static class FilterExtensions
    {
        /// <summary>
        /// The attributes a search for the filter's objects loads: the naming and identifying
        /// ones, the filter's identifier and change fields, and what the mappings read.
        /// </summary>
        public static string[] BuildAttributes<T>(Filter<T> filter, MappingFieldBase<T>[] fields) where T : Enum =>
            new[] { Attributes.DistinguishedName, "objectGUID", Attributes.ObjectSid, Attributes.ObjectClass, "cn", filter.IdentifierField, filter.ChangeField }
                .Concat((fields ?? Array.Empty<MappingFieldBase<T>>()).SelectMany(field => field.ClientFields))
                .Where(attribute => !string.IsNullOrEmpty(attribute))
                .Distinct()
                .ToArray();
    }
}
