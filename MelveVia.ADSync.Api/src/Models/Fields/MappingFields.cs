/*
 * Mapping field types, each naming one enum field of T and the directory attributes it reads.
 * MappingType is found by reflection on the enum member, and lookup fields derive their attributes
 * from their template.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MelveVia.ADSync.Api.Attributes;
using MelveVia.ADSync.Api.Helpers;
using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models.Fields
{
    /// <summary>
    /// Maps one field of T; its MappingType is the [MappingType] of that enum member.
    /// </summary>
    [Serializable]
    public abstract class MappingFieldBase<T> where T : Enum
    {
        public T Field { get; set; }

        /// <summary>
        /// Field.ToString() gives the member's name, and GetField finds the enum field with that
        /// name. A value that is not a named member finds no field and yields NotSpecified, as does
        /// a member without the attribute.
        /// </summary>
        public MappingType MappingType =>
            typeof(T).GetField(Field.ToString())?.GetCustomAttribute<MappingTypeAttribute>()?.MappingType ?? MappingType.NotSpecified;

        /// <summary>The directory attributes the mapping reads.</summary>
        public virtual string[] ClientFields => Array.Empty<string>();
    }

    [Serializable]
    public class PasswordMappingField : MappingFieldBase<UserField>
    {
    }

    [Serializable]
    public class MemberMappingField : MappingFieldBase<GroupField>
    {
    }

    [Serializable]
    public class VelocityMappingField<T> : MappingFieldBase<T> where T : Enum
    {
        public List<VelocityMapping> Mappings { get; set; } = new List<VelocityMapping>();
    }

    [Serializable]
    public class LookupMappingField<T> : MappingFieldBase<T> where T : Enum
    {
        private readonly Lazy<string[]> _clientFields;

        public LookupMappingField()
        {
            // A lambda is passed because Template is still null inside the constructor, and this
            // lets the helper read a Template set later, for example by an object initializer.
            // Lazy caches its value, so a change to Template after ClientFields is first read is
            // not reflected.
            _clientFields = LookupMappingFieldHelper.GenerateClientFieldsLazy(() => Template);
        }

        public string Template { get; set; }
        public bool TrimWhitespace { get; set; }
        public bool EmptyAllowed { get; set; }

        public override string[] ClientFields => _clientFields.Value;
    }

    /// <summary>
    /// Looks up the members of a group; MemberClientFields are the attributes read from each member.
    /// </summary>
    [Serializable]
    public class MemberLookupMappingField : MappingFieldBase<GroupField>
    {
        private readonly Lazy<string[]> _memberClientFields;

        public MemberLookupMappingField()
        {
            // ClientFields is not overridden here, so it stays empty, and the template's
            // attributes are reached only through MemberClientFields.
            _memberClientFields = LookupMappingFieldHelper.GenerateClientFieldsLazy(() => Template);
        }

        public string Template { get; set; }
        public bool TrimWhitespace { get; set; }
        public bool EmptyAllowed { get; set; }

        public string[] MemberClientFields => _memberClientFields.Value;
    }
}
