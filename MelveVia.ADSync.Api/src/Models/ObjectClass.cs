namespace MelveVia.ADSync.Api.Models
{
    public class ObjectClass
    {
        /// <summary>
        /// Every deleted object keeps the class top; deleted objects are searched for under the
        /// domain's Deleted Objects container.
        /// </summary>
        public const string Deleted = "top";

        public string PrimaryClass { get; set; }
        public string[] AdditionalClasses { get; set; }
    }
}
