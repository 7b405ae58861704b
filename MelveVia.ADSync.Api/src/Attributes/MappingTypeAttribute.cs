/*
 * Attribute for fields that records one MappingType value, given once through the constructor and
 * read back through the MappingType property.
 */
using MelveVia.ADSync.Api.Values;
using System;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    [ExcludeFromCodeCoverage]
    public sealed class MappingTypeAttribute : Attribute
    {
        /// <summary>
        /// This field is readonly, so the value chosen at construction never changes afterwards.
        /// </summary>
        private readonly MappingType mappingType;

        public MappingTypeAttribute(MappingType mappingType)
        {
            this.mappingType = mappingType;
        }

        public MappingType MappingType => mappingType;
    }
}
