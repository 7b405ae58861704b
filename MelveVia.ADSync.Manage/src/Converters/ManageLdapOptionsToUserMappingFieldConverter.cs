/*
 * Converts LDAP options into a list with one user mapping field for Velocity, whose mappings are
 * the configured attributes after filtering.
 */
using System.Collections.Generic;
using AutoMapper;
using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Models.Manage;
using System.Linq;
using static MelveVia.ADSync.Core.Constants.NomenclatureConstants;

namespace MelveVia.ADSync.Manage.Converters
{
    /// <summary>
    /// Produces the user Velocity mapping field from LDAP attributes, leaving out any attribute whose
    /// name equals the name constant.
    /// </summary>
    class ManageLdapOptionsToUserMappingFieldConverter : ITypeConverter<ManageLdapOptions, List<MappingFieldBase<UserField>>>
    {
        public ManageLdapOptionsToUserMappingFieldConverter()
        {
        }

        public List<MappingFieldBase<UserField>> Convert(ManageLdapOptions source, List<MappingFieldBase<UserField>> destination,
            ResolutionContext context)
        {
            // A supplied destination keeps its existing entries, and the Velocity field is
            // appended after them, so calling this twice on the same list gives two Velocity
            // entries.
            var result = destination ?? new List<MappingFieldBase<UserField>>();

            result.Add(new VelocityMappingField<UserField>
            {
                Field = UserField.Velocity,
                Mappings = source.Attributes.Where(x => x.Name != name).ToList()
            });

            return result;
        }
    }
}
