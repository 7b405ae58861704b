using System;
using System.Linq;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Extensions
{
    internal static class StringExtensions
    {
        /* Additional sanitization for account names beyond
         * RFC 2253
         */
        public static string RemoveAdNotSupportedCharacters(this string source)
        {
            return source
                .RemoveNonPrintable()
                .RemoveCharacters(new[] { '"', '/', '\\', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>' })
                .RemoveWhitespace();
        }

        /* Truncate a username to a specified length by removing one character at a time
         * trying to retain at least 2 characters per segment, and then 1 character per
         * segment and then finally will truncate the first and last segment as a last
         * resort. This will trim the username until it is less than or equal to the
         * desired length, the result may be shorter than the desired length. Default
         * delimiter is a '.' character.
         */
        public static string TruncateUsernameToLengthUsingSegments(this string source, int length, string delimiter)
        {
            var segments = source.Split(delimiter).Select(x => x.RemoveAdNotSupportedCharacters()).ToArray();
            var result = string.Join(delimiter, segments);

            while (result.Length > length)
            {
                // Middle segments are trimmed to two characters each, then to one, so the first
                // segment keeps its length for as long as possible.
                if (segments.Length > 2 && segments.Skip(1).Take(segments.Length - 2).Any(x => x.Length > 1))
                {
                    var keep = segments.Skip(1).Take(segments.Length - 2).Any(x => x.Length > 2) ? 2 : 1;
                    for (var i = 1; i < segments.Length - 1; i++)
                    {
                        if (segments[i].Length > keep)
                        {
                            segments[i] = segments[i].Remove(segments[i].Length - 1);
                            break;
                        }
                    }
                }
                else if (segments.First().Length > 1)
                {
                    segments[0] = segments.First().Remove(segments.First().Length - 1);
                }
                else
                {
                    // Trimming the last segment to nothing and then going on would throw, so an
                    // unreachable length such as zero will fail here.
                    segments[segments.Length - 1] = segments.Last().Remove(segments.Last().Length - 1);
                }

                result = string.Join(delimiter, segments);
            }

            return result;
        }
    }
}
