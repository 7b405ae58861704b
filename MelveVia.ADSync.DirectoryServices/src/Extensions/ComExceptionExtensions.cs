/*
 * Turns COM exceptions from directory calls into host-specific exceptions by matching their exact
 * message text.
 */
using System;
using System.Runtime.InteropServices;
using MelveVia.ADSync.Api.Exceptions;
using MelveVia.ADSync.Api.Models;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class ComExceptionExtensions
    {
        public static void HandleAsDirectoryServicesException(this COMException ex, HostDetails host)
        {
            throw ex.ToException(host);
        }

        public static Exception ToException(this COMException ex, HostDetails host)
        {
            // Matching is exact, case-sensitive string equality, so any other wording falls
            // through unchanged.
            if (ex.Message == "The directory service is unavailable.")
            {
                return new HostOfflineException(host.HostName);
            }

            if (ex.Message == "The user name or password is incorrect.")
            {
                return new HostCredentialsInvalidException(host.HostName);
            }

            // An unmatched exception is returned as is, so callers throw the original
            // COMException.
            return ex;
        }
    }
}
