/*
 * Converts a binary security identifier into its "S-" string form and stores it in an
 * ObjectSidString, reusing the destination when one is supplied. Byte 0 is the revision and byte 1
 * the subauthority count. Bytes 2 to 7 hold the big-endian identifier authority, and each
 * following 4-byte group holds one little-endian subauthority.
 */
using System;
using System.Linq;

using AutoMapper;

using MelveVia.ADSync.Api.Models;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Converters
{
    internal class ObjectSidStringConverter : ITypeConverter<byte[], ObjectSidString>
    {
        #region Constructors and Destructors

        public ObjectSidStringConverter()
        {
        }

        #endregion

        #region Methods

        public ObjectSidString Convert(byte[] source, ObjectSidString destination, ResolutionContext resolutionContext)
        {
            var sid = destination ?? new ObjectSidString();

            string result;

            // An empty array throws at data[0]. If the count claims more subauthorities than the
            // bytes hold, Take yields fewer bytes and the value is built from those.
            var data = source.ToArray();

            var sidRevision = data[0];
            var cSubAuthorities = data[1]; //SubAuthorityCount is an 8-bit unsigned integer
            long identifierAuthority = ConvertBigEndianByteArrayToInt64(
                                                                        data.Skip(2)
                                                                            .Take(6)
                                                                            .ToArray()); //IdentifierAuthority is a SID_IDENTIFIER_AUTHORITY structure, a SID_IDENTIFIER_AUTHORITY structure uses big-endian ordering
            var subAuthorities = Enumerable.Range(start: 0, count: cSubAuthorities)
                                           .Select(
                                                   index =>
                                                   {
                                                       // Subauthorities start after the 8-byte header, so
                                                       // index 1 reads bytes 12 to 15.
                                                       var offset = 8 + (4 * index);

                                                       // Reversing the little-endian bytes lets the same
                                                       // big-endian helper decode them. For example,
                                                       // 18,0,0,0 becomes 0,0,0,18 and gives 18.
                                                       return ConvertBigEndianByteArrayToInt64(
                                                                                                           data.Skip(offset)
                                                                                                               .Take(4)
                                                                                                               .Reverse()
                                                                                                               .ToArray());
                                                   })
                                           .ToArray(); //From IDL for SID: The subauthority count is an 8-bit unsigned integer.SubAuthority[n] is a 32-bit unsigned integer
            //With no subauthorities IdentifierAuthority is the last sid element
            result = $"S-{sidRevision}-{identifierAuthority}-{string.Join('-', subAuthorities)}";
            // Example: bytes 1,1,0,0,0,0,0,5,18,0,0,0 give "S-1-5-18". With a count of 0 the join
            // is empty, and the trailing '-' of "S-1-5-" is removed here.
            result = result.RemoveTrailing('-');

            if (!(result ?? string.Empty).StartsWith("S-"))
            {
                result = null;
            }

            sid.Value = result;

            return sid;

            static long ConvertBigEndianByteArrayToInt64(byte[] bytes)
            {
                if (bytes.Length == 0)
                {
                    return 0;
                }

                var rest = bytes.Skip(1);

                // Folds the bytes most significant first, multiplying by 256 at each step. For
                // example, 0,0,0,0,0,5 gives 5, and six bytes at most fit in a long.
                return rest.Aggregate(seed: (long)bytes.First(), func: (a, b) => (a * 256) + b);
            }
        }

        #endregion
    }
}
