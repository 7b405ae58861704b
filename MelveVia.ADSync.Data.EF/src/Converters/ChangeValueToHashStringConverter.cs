/*
 * Turns a change value into a HashString holding its SHA-512 hash, built by the injected hash
 * service.
 */
using System.Security.Authentication;
using AutoMapper;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Data.EF.Models;
using MelveVia.Framework.Cryptography.Api.Services;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class ChangeValueToHashStringConverter : ITypeConverter<ChangeValueBase, HashString>
    {
        private readonly IHashService _hashService;

        public ChangeValueToHashStringConverter(IHashService hashService)
        {
            _hashService = hashService;
        }

        public HashString Convert(ChangeValueBase source, HashString destination, ResolutionContext context)
        {
            // A GenericChangeValueBase is hashed from its ToString() text, while any other value
            // goes to the overload that takes the object itself. A null source fails the type test
            // and takes that second call.
            return source is GenericChangeValueBase
                ? new HashString
                    { Value = _hashService.GetHashString(source.ToString(), HashAlgorithmType.Sha512) }
                : new HashString
                    { Value = _hashService.GetHashString(source, HashAlgorithmType.Sha512) };
        }
    }
}
