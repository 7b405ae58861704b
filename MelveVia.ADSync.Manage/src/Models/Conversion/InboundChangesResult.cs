/*
 * Holds the XML string that the profile maps from a ManageResponse.
 */
namespace MelveVia.ADSync.Manage.Models.Conversion
{
    internal class InboundChangesResult
    {
        public string Xml { get; set; }
    }
}
