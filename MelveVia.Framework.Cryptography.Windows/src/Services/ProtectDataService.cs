/*
 * Encrypts strings with the Windows data protection API and decrypts them again. Each Protect call
 * creates fresh random entropy that the caller must keep and pass back to Unprotect, together with
 * the same scope.
 */
using MelveVia.Framework.Cryptography.Api;
using MelveVia.Framework.Cryptography.Api.Services;
using MelveVia.Framework.Extensions;
using System;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace MelveVia.Framework.Cryptography.Windows.Services
{
    /// <summary>
    /// Provides methods for enrcyption/decryption of confidential data via <see cref="System.Security.Cryptography.ProtectedData"/>
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class ProtectDataService : IProtectDataService
    {
        /// <summary>
        /// Initializes an instance of <see cref="ProtectDataService"/>
        /// </summary>
        public ProtectDataService()
        {
        }


        /// <inheritdoc/>
        public byte[] Protect(string unprotectedString, out byte[] entropy, ProtectionScope protectionScope = ProtectionScope.CurrentUser)
        {
            // When this check passes, nothing is encrypted and both outputs are empty arrays,
            // which Unprotect turns back into an empty string.
            if (unprotectedString.IsNullOrEmpty())
            {
                entropy = Array.Empty<byte>();
                return Array.Empty<byte>();
            }

            var data = Encoding.UTF8.GetBytes(unprotectedString);
            // Twenty random bytes per call mean the same string encrypts differently each time.
            entropy = new byte[20];

            using RNGCryptoServiceProvider rng = new();
            rng.GetBytes(entropy);

            // The scope is converted through its name, so each ProtectionScope member needs a
            // DataProtectionScope member of the same name.
            return ProtectedData.Protect(data, entropy
                , protectionScope.ToString().ToEnum<DataProtectionScope>());
        }

        /// <inheritdoc/>
        public string Unprotect(byte[] protectedData, byte[] entropy, ProtectionScope protectionScope = ProtectionScope.CurrentUser)
        {
            if (protectedData.Length == 0)
                return string.Empty;

            // ProtectedData throws a CryptographicException if the entropy or scope differ from
            // those used to protect.
            var data = ProtectedData.Unprotect(protectedData, entropy
                , protectionScope.ToString().ToEnum<DataProtectionScope>());

            return Encoding.UTF8.GetString(data);
        }
    }
}
