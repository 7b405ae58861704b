namespace MelveVia.ADSync.Data.EF.Models;

/// <summary>
/// A hashed string value.
/// </summary>
public class HashString
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public string Value { get; set; }
}
