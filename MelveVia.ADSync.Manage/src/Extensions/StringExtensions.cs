/*
 * Encrypts text to Base64 and decrypts it back with AES, using a new cipher from CipherFactory for
 * every call.
 */
using MelveVia.ADSync.Manage.Factories;
using System.Text;

namespace MelveVia.ADSync.Manage.Extensions
{
  internal static class StringExtensions
  {
    /// <summary>
    /// The UTF-8 bytes are encrypted in a single DoFinal call. Decrypting needs the same key
    /// string.
    /// </summary>
    public static string EncryptAes(this string value, string encryptionKey)
    {
      var cipher = CipherFactory.CreateAes(encryptionKey, true);
      var bytes = Encoding.UTF8.GetBytes(value);

      var result = cipher.DoFinal(bytes);
      return System.Convert.ToBase64String(result);
    }

    public static string DecryptAes(this string value, string encryptionKey)
    {
      var cipher = CipherFactory.CreateAes(encryptionKey, false);
      // Input that is not valid Base64 throws before any decryption starts.
      var bytes = System.Convert.FromBase64String(value);

      var result = cipher.DoFinal(bytes);
      return Encoding.UTF8.GetString(result);
    }
  }
}
