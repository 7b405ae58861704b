/*
 * Decides whether a Velocity mapping applies to a change's action type, and trims a mapped value
 * when the mapping asks for it; AddMultiValued trims each split part this way before storing it.
 */
using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class VelocityMappingExtensions
    {
        /// <summary>
        /// A mapping applies only when the flag for this action type is set. Any other action type
        /// never applies.
        /// </summary>
        public static bool ShouldApply(this VelocityMapping source, ChangeActionType actionType)
        {
            // Each flag is paired with one action type, so a mapping with only OnCreate false
            // still applies to moves, renames, passwords and updates.
            if ((source.OnCreate && actionType == ChangeActionType.Creation) ||
                (source.OnMove && actionType == ChangeActionType.Move) ||
                (source.OnPassword && actionType == ChangeActionType.Password) ||
                (source.OnRename && actionType == ChangeActionType.Rename) ||
                (source.OnUpdate && actionType == ChangeActionType.Update))
            {
                return true;
            }

            return false;
        }

        internal static string TrimValueWhitespace(this VelocityMapping source, string value)
        {
            // TrimWhiteSpace defaults to true, so " Smith " becomes "Smith" unless options.xml
            // sets trimWhiteSpace="false".
            if (source.TrimWhiteSpace)
            {
                return value.Trim();
            }
            return value;
        }
    }
}
