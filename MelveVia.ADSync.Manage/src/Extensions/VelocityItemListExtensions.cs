/*
 * Builds the key–value list handed to templates. Keys that start with "$" collect values in lists,
 * while the other keys keep the first value stored under them.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Models.Manage;
using System.Collections.Generic;
using System.Linq;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Extensions
{
  internal static class VelocityItemListExtensions
  {
    public static void AddObject(this List<VelocityItem> velocityItems, string key, object value)
    {
      // First write wins: a later call with an existing key is ignored.
      if (velocityItems.All(i => i.Key != key))
      {
        velocityItems.Add(new VelocityItem { Key = key, Value = value });
      }
    }

    public static void AddList<T>(this List<VelocityItem> velocityItems, string key, params T[] items)
    {
      if (velocityItems.TryGetFirst(i => i.Key == key, out var velocityItem))
      {
        // If the existing value is not a List<T>, the new items are dropped and the entry is left
        // unchanged.
        if (velocityItem.Value is List<T> list)
        {
          list.AddRange(items);
        }
      }
      else
      {
        velocityItems.Add(new VelocityItem { Key = key, Value = items.ToList() });
      }
    }

    public static void AddItems(this List<VelocityItem> velocityItems, string fieldName, List<ManageItem> items)
    {
      foreach (var item in items ?? new List<ManageItem>())
      {
        // A null list adds nothing.
        velocityItems.AddObject(fieldName, item.Type, item.Value, true);
      }
    }

    private static void AddObject(this List<VelocityItem> velocityItems, string fieldName, string type, object value, bool hasType)
    {
      var upperCaseFieldName = fieldName.UpperCaseFirstLetter();
      // The empty suffix always produces the untyped keys, and a type adds a second, lower-cased
      // set. For example, field "Email" with type "Work" gives "$Email", "$AllEmail",
      // "$ConcatenatedAllEmail" and the same three keys ending in ":work".
      var types = new HashSet<string> { string.Empty };

      if (type != null)
      {
        types.Add(":" + type.ToLowerInvariant());
      }

      foreach (var t in types)
      {
        // Every item's value is appended to the "$" list, while the "$All" and "$ConcatenatedAll"
        // keys keep only the first item's value.
        velocityItems.AddList<object>("$" + upperCaseFieldName + t, value);
        var key = "$All" + upperCaseFieldName + t;
        velocityItems.AddObject(key, value);
        key = hasType ? "$ConcatenatedAll" + upperCaseFieldName + t : fieldName + t;

        velocityItems.AddObject(key, value);
      }
    }
  }
}
