/*
 * Builds group mapping fields from a Velocity mapping. Both methods copy the template, whitespace
 * trimming and empty-allowed flag and turn the mapping's name into a GroupField member; one
 * returns a plain lookup field, the other a member lookup field, both typed as
 * MappingFieldBase<GroupField>.
 */
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.ADSync.Api.Values;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Extensions
{
  internal static class VelocityMappingExtensions
  {
    /// <summary>
    /// ToEnum parses ignoring case, so a name with no matching GroupField member makes Enum.Parse
    /// throw instead of yielding a default field.
    /// </summary>
    internal static MappingFieldBase<GroupField> CreateGroupLookupMappingField(this VelocityMapping velocityMapping)
    {
      return new LookupMappingField<GroupField>
      {
        Field = velocityMapping.Name.UpperCaseFirstLetter().ToEnum<GroupField>(),
        Template = velocityMapping.Template,
        TrimWhitespace = velocityMapping.TrimWhiteSpace,
        EmptyAllowed = velocityMapping.EmptyAllowed
      };
    }

    /// <summary>
    /// Same copying and name parsing as above; only the field type differs.
    /// </summary>
    internal static MappingFieldBase<GroupField> CreateMemberLookupMappingField(this VelocityMapping velocityMapping)
    {
      return new MemberLookupMappingField {
        Field = velocityMapping.Name.UpperCaseFirstLetter().ToEnum<GroupField>(),
        Template = velocityMapping.Template,
        TrimWhitespace = velocityMapping.TrimWhiteSpace,
        EmptyAllowed = velocityMapping.EmptyAllowed
      };
    }
  }
}
