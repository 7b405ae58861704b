namespace MelveVia.ADSync.Data.EF.Models;

using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

using Api.Values;

/// <summary>
/// A identifier changed by a filter.
/// </summary>
[ExcludeFromCodeCoverage]
public class ChangedIdentifierEntity
{
    /// <summary>
    /// Gets or sets the changed identifier.
    /// </summary>
    /// <value>The changed identifier.</value>
    [Key]
    public long ChangedIdentifierId { get; set; }

    /// <summary>
    /// Gets or sets the filter identifier.
    /// </summary>
    /// <value>
    /// The filter identifier.
    /// </value>
    public int FilterId { get; set; }

    /// <summary>
    /// Gets or sets the type of the change.
    /// </summary>
    /// <value>
    /// The type of the change.
    /// </value>
    public ChangeType ChangeType { get; set; }

    /// <summary>
    /// Gets or sets the front-end specified value name.
    /// </summary>
    /// <value>
    /// The front-end specified value name.
    /// </value>
    public string Value { get; set; }
}
