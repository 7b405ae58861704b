/*
 * Declares hashing of strings or of any value, returning raw bytes or a string, with SHA-512 as
 * the default HashAlgorithmType.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Authentication;

namespace MelveVia.Framework.Cryptography.Api.Services
{
    public interface IHashService
    {
        [ExcludeFromCodeCoverage]
        byte[] GetHash(string value, HashAlgorithmType algorithm = HashAlgorithmType.Sha512);
        [ExcludeFromCodeCoverage]
        byte[] GetHash<T>(T source, HashAlgorithmType algorithm = HashAlgorithmType.Sha512);
        [ExcludeFromCodeCoverage]
        string GetHashString(string inputString, HashAlgorithmType algorithm = HashAlgorithmType.Sha512);
        [ExcludeFromCodeCoverage]
        string GetHashString<T>(T input, HashAlgorithmType algorithm = HashAlgorithmType.Sha512);
    }
}
