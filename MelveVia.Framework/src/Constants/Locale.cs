/*
 * Shared message texts nested by area; here, the text for failed validation.
 */
namespace MelveVia.Framework.Constants;

public static class Locale
{
    public static class Exceptions
    {
        public static class Validation
        {
            public const string ErrorsOccured = "Validation errors occurred.";
        }
    }
}
