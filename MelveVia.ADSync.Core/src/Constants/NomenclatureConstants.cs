namespace MelveVia.ADSync.Core.Constants
{
    /// <summary>
    /// The names of the template variables a group update carries; name is also the attribute
    /// that holds an object's name.
    /// </summary>
    public static class NomenclatureConstants
    {
        public const string domainBase = "domainBase";
        public const string manageGroupUpdate = "manageGroupUpdate";
        public const string name = "name";
        public const string description = "description";
        public const string mail = "mail";
    }

    public static class ValidationMessages
    {
        public const string discoveredAttribute = "Discovered attribute {0} with value {1}.";
    }
}
