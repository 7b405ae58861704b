using System.Text.Json;
using System.Xml.Serialization;

namespace MelveVia.Framework.Extensions;

public static class ObjectExtensions
{
    /// <summary>A deep copy through JSON.</summary>
    public static T JsonClone<T>(this T source) =>
        source == null ? default : (T)JsonSerializer.Deserialize(JsonSerializer.Serialize(source, source.GetType()), source.GetType());

    /// <summary>The object as XML, through XmlSerializer.</summary>
    public static string Serialize(this object source)
    {
        using var writer = new StringWriter();
        new XmlSerializer(source.GetType()).Serialize(writer, source);
        return writer.ToString();
    }

    /// <summary>Waits for the value of a ValueTask.</summary>
    public static T GetValue<T>(this ValueTask<T> task) => task.AsTask().GetAwaiter().GetResult();
}
