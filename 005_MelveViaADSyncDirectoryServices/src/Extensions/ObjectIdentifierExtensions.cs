using MelveVia.ADSync.Api.Models;
using MelveVia.Framework.Extensions;
using System.Linq;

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
            // Drops the first RDN, for example "CN=a,OU=b,DC=c" gives "OU=b,DC=c". A simple comma
            // split means an escaped comma inside the first RDN cuts the name short.
            return source.DistinguishedName.IsNotNullOrEmpty() ?
                string.Join(',', source.DistinguishedName.Split(',').Skip(1)) :
                defaultValue;
        }
    }
}
