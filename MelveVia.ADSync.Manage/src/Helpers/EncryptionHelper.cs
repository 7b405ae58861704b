/*
 * Encrypts or decrypts, in place, every string property marked with EncryptableAttribute in an
 * object graph. It walks public properties with reflection, going into collections and into nested
 * class instances whose types come from this assembly. Both methods follow the same walk and
 * differ only in whether EncryptAes or DecryptAes is applied, so a graph encrypted with a key
 * comes back after decrypting with the same key. The object passed in is changed directly and
 * nothing is returned.
 */
using MelveVia.ADSync.Api.Attributes;
using MelveVia.ADSync.Manage.Extensions;
using System.Collections;
using System.Reflection;

namespace MelveVia.ADSync.Manage.Helpers
{
  internal static class EncryptionHelper
  {
    public static void DecryptObject(object objectToDecrypt, string encryptionKey)
    {
      if (objectToDecrypt == null)
      {
        return;
      }

      var type = objectToDecrypt.GetType();
      var properties = type.GetProperties();

      var assemblyName = typeof(EncryptionHelper).Assembly.FullName;

      foreach (var propertyInfo in properties)
      {
        // The attribute check comes first, so a marked string property is transformed instead of
        // being walked as an IEnumerable of characters. A null value stays null.
        if (propertyInfo.GetCustomAttribute<EncryptableAttribute>() != null)
        {
          var value = propertyInfo.GetValue(objectToDecrypt)?.ToString();
          value = value?.DecryptAes(encryptionKey);
          propertyInfo.SetValue(objectToDecrypt, value);
        }
        else if (propertyInfo.PropertyType.IsAssignableTo(typeof(IEnumerable)))
        {
          var enumerable = (IEnumerable)propertyInfo.GetValue(objectToDecrypt);
          if (enumerable != null)
          {
            foreach (var item in enumerable)
            {
              DecryptObject(item, encryptionKey);
            }
          }
        }
        else if (propertyInfo.PropertyType.IsClass && propertyInfo.PropertyType.Assembly.FullName == assemblyName)
        {
          var value = propertyInfo.GetValue(objectToDecrypt);
          DecryptObject(value, encryptionKey);
        }
      }
    }

    public static void EncryptObject(object objectToEncrypt, string encryptionKey)
    {
      if (objectToEncrypt == null)
      {
        return;
      }

      var type = objectToEncrypt.GetType();
      var properties = type.GetProperties();

      var assemblyName = typeof(EncryptionHelper).Assembly.FullName;

      foreach (var propertyInfo in properties)
      {
        // Same order of checks as in DecryptObject, so both directions visit the same properties.
        if (propertyInfo.GetCustomAttribute<EncryptableAttribute>() != null)
        {
          var value = propertyInfo.GetValue(objectToEncrypt)?.ToString();
          value = value?.EncryptAes(encryptionKey);
          propertyInfo.SetValue(objectToEncrypt, value);
        }
        else if (propertyInfo.PropertyType.IsAssignableTo(typeof(IEnumerable)))
        {
          var enumerable = (IEnumerable)propertyInfo.GetValue(objectToEncrypt);
          if (enumerable != null)
          {
            foreach (var item in enumerable)
            {
              EncryptObject(item, encryptionKey);
            }
          }
        }
        else if (propertyInfo.PropertyType.IsClass && propertyInfo.PropertyType.Assembly.FullName == assemblyName)
        {
          var value = propertyInfo.GetValue(objectToEncrypt);
          EncryptObject(value, encryptionKey);
        }
      }
    }
  }
}
