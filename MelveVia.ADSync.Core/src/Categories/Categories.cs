/*
 * Named string constants: one under LdapFilter, and one under SingleCategory that names the
 * whenChanged attribute.
 */
namespace MelveVia.ADSync.Core.Categories
{
    public static class LdapFilter
    {
        public const string Users = "Users";
    }

    public static class SingleCategory
    {
        public const string WhenChanged = "whenChanged";
    }
}
