namespace MelveVia.ADSync.Data.EF.Models;

using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Previous Tail Update entity.
/// </summary>
[ExcludeFromCodeCoverage]
public class PreviousTailUpdateEntity
{
    /// <summary>
    /// Gets or sets the Update entity identifier.
    /// </summary>
    /// <value>The update entity identifier.</value>
    [Key]
    public long PreviousTailUpdateId { get; set; }

    /// <summary>
    /// Gets or sets the client field.
    /// </summary>
    /// <value>The client field.</value>
    public string ClientField { get; set; }

    /// <summary>
    /// Gets or sets the source.
    /// </summary>
    /// <value>The source.</value>
    public string Source { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the type of the change.
    /// </summary>
    /// <value>The type of the change.</value>
    public string ChangeType { get; set; }
}
