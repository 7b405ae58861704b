/*
 * Turns a DER-encoded public key into an RSACryptoServiceProvider that holds only the public key.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System.Security.Cryptography;

namespace MelveVia.ADSync.Manage.Factories
{
  internal static class RsaCryptoServiceProviderFactory
  {
    public static RSACryptoServiceProvider CreateRsaCryptoServiceProviderFromDerBytes(byte[] encodedCertificateBytes)
    {
      // The cast means the encoded key must be an RSA key.
      var publicKey = (RsaKeyParameters)PublicKeyFactory.CreateKey(encodedCertificateBytes);
      var parameters = new RSAParameters
      {
        Modulus = publicKey.Modulus.ToByteArrayUnsigned(),
        Exponent = publicKey.Exponent.ToByteArrayUnsigned()
      };

      var result = new RSACryptoServiceProvider(2048);
      result.ImportParameters(parameters);

      return result;
    }
  }
}
