// Stand-in for System.Security.Cryptography.ProtectedData (Windows DPAPI): the real package throws
// PlatformNotSupportedException off Windows. Encrypts with AES-GCM under a random 256-bit key kept per
// scope in a file (folder from MELVEVIA_PROTECTEDDATA_DIR, else <local app data>/MelveVia/ProtectedData);
// the entropy is the associated data, so the wrong scope or entropy fails with a CryptographicException.
namespace System.Security.Cryptography;

public enum DataProtectionScope
{
    CurrentUser = 0,
    LocalMachine = 1
}

public static class ProtectedData
{
    private const int NonceSize = 12, TagSize = 16;

    public static byte[] Protect(byte[] userData, byte[] optionalEntropy, DataProtectionScope scope)
    {
        var result = new byte[NonceSize + TagSize + userData.Length];
        var nonce = result.AsSpan(0, NonceSize);
        RandomNumberGenerator.Fill(nonce);
        using var aes = new AesGcm(Key(scope), TagSize);
        aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize), optionalEntropy);
        return result;
    }

    public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy, DataProtectionScope scope)
    {
        if (encryptedData.Length < NonceSize + TagSize)
            throw new CryptographicException("The data is invalid.");
        var result = new byte[encryptedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(Key(scope), TagSize);
        aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize),
            encryptedData.AsSpan(NonceSize, TagSize), result, optionalEntropy);
        return result;
    }

    private static byte[] Key(DataProtectionScope scope)
    {
        var folder = Environment.GetEnvironmentVariable("MELVEVIA_PROTECTEDDATA_DIR") is { Length: > 0 } dir ? dir
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelveVia", "ProtectedData");
        var path = Path.Combine(folder, scope + ".key");
        if (File.Exists(path))
            return File.ReadAllBytes(path);
        Directory.CreateDirectory(folder);
        var key = RandomNumberGenerator.GetBytes(32);
        using var file = new FileStream(path, new FileStreamOptions { Mode = FileMode.CreateNew, Access = FileAccess.Write,
            UnixCreateMode = OperatingSystem.IsWindows() ? null : UnixFileMode.UserRead | UnixFileMode.UserWrite });
        file.Write(key);
        return key;
    }
}
