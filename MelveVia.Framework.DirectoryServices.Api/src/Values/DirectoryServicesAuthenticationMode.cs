/*
 * Lists the ways a DirectoryServicesHost can authenticate; NotSpecified is zero and therefore the
 * default.
 */
namespace MelveVia.Framework.DirectoryServices.Api.Values
{
    public enum DirectoryServicesAuthenticationMode
    {
        NotSpecified,
        Manual,
        Windows,
        Password
    }
}
