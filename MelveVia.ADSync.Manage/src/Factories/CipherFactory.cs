/*
 * Builds a BouncyCastle cipher of the algorithm named by Constants.AES, set up to encrypt or to
 * decrypt with a key taken from a string.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System.Text;

namespace MelveVia.ADSync.Manage.Factories
{
  internal static class CipherFactory
  {
    public static Org.BouncyCastle.Crypto.IBufferedCipher CreateAes(string key, bool forEncryption)
    {
      var result = CipherUtilities.GetCipher(Constants.AES);

      // The key length is the byte count of the UTF-8 text, so a 32-character ASCII key gives 32
      // bytes, while non-ASCII characters add more bytes.
      var bytes = Encoding.UTF8.GetBytes(key);
      var parameters = new KeyParameter(bytes);
      result.Init(forEncryption, parameters);

      return result;
    }
  }
}
