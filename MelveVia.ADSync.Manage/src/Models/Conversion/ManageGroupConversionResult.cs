/*
 * Collects the groups and memberships that the profile's group converter builds from a list of
 * group change envelopes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MelveVia.ADSync.Manage.Models.Manage;


#nullable enable
namespace MelveVia.ADSync.Manage.Models.Conversion
{
    [ExcludeFromCodeCoverage]
    public class ManageGroupConversionResult
    {

        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<ManageGroup> Groups { get; set; } = new List<ManageGroup>();

        public List<ManageMember> Members { get; set; } = new List<ManageMember>();
    }
}
