using MelveVia.ADSync.Api.Models;
using MelveVia.Framework.Extensions;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    public static class ObjectIdentifierExtensions
    {
        /* Return the base (OU) for the provided DistinguishedName. If a
         * DistinguishedName is not provided, it does not make sense
         * the OU base, in this case the base directory is returned.
         */
        public static string GetOuBase(this ObjectIdentifier source, string defaultValue)
        {
            // Drops the first RDN, for example "CN=a\, b,OU=c,DC=d" gives "OU=c,DC=d"; an escaped
            // comma stays inside its RDN.
            return source.DistinguishedName.IsNotNullOrEmpty() ?
                string.Join(',', Regex.Split(source.DistinguishedName, @"(?<!\\),").Skip(1)) :
                defaultValue;
        }
    }
}
