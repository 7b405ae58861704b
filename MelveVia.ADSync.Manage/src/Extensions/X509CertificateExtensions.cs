/*
 * Checks a detached signature over a byte array against the public key in a certificate, using the
 * BouncyCastle library.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace MelveVia.ADSync.Manage.Extensions
{
  internal static class X509CertificateExtensions
  {
    public static bool VerifySignature(this X509Certificate x509Certificate, byte[] content, byte[] sign, string hashAlgorithm)
    {
      // The signer is looked up by its algorithm name. The false argument sets it up to verify,
      // not to sign, and the whole content is fed to it before the check.
      var signer = SignerUtilities.GetSigner(hashAlgorithm);
      var publicKey = x509Certificate.GetPublicKey();

      signer.Init(false, publicKey);
      signer.BlockUpdate(content, 0, content.Length);

      return signer.VerifySignature(sign);
    }
  }
}
