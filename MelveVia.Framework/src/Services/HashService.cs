/*
 * Hashes strings, or any value serialised to JSON, with a chosen algorithm (SHA-512 by default),
 * and can render the digest as hex.
 */
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using MelveVia.Framework.Cryptography.Api.Services;

namespace MelveVia.Framework.Services;

internal class HashService : IHashService
{
    public byte[] GetHash(string value, HashAlgorithmType algorithm = HashAlgorithmType.Sha512)
    {
        // Null is hashed as the empty string, so GetHash(null) and GetHash("") agree; text is
        // encoded as UTF-8.
        var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        // Any algorithm value other than the five listed, None included, throws
        // NotSupportedException.
        return algorithm switch
        {
            HashAlgorithmType.Md5 => MD5.HashData(bytes),
            HashAlgorithmType.Sha1 => SHA1.HashData(bytes),
            HashAlgorithmType.Sha256 => SHA256.HashData(bytes),
            HashAlgorithmType.Sha384 => SHA384.HashData(bytes),
            HashAlgorithmType.Sha512 => SHA512.HashData(bytes),
            _ => throw new NotSupportedException($"Hash algorithm {algorithm} is not supported."),
        };
    }

    /// <summary>Hashes the runtime value, serialised as JSON of its own type, not of T.</summary>
    public byte[] GetHash<T>(T source, HashAlgorithmType algorithm = HashAlgorithmType.Sha512) =>
        GetHash(source == null ? null : JsonSerializer.Serialize(source, source.GetType()), algorithm);

    /// <summary>
    /// Convert.ToHexString gives uppercase hex, two chars per byte, so a 64-byte SHA-512 digest
    /// becomes 128 chars.
    /// </summary>
    public string GetHashString(string inputString, HashAlgorithmType algorithm = HashAlgorithmType.Sha512) =>
        Convert.ToHexString(GetHash(inputString, algorithm));

    public string GetHashString<T>(T input, HashAlgorithmType algorithm = HashAlgorithmType.Sha512) =>
        Convert.ToHexString(GetHash(input, algorithm));
}
