namespace MelveVia.ADSync.Data.EF.Models;

using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Field Changed Entity.
/// </summary>
[ExcludeFromCodeCoverage]
public class FieldChangedEntity
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    [Key]
    public long FieldChangeId { get; set; }

    /// <summary>
    /// Gets or sets the category.
    /// </summary>
    /// <value>The category.</value>
    public string Category { get; set; }

    /// <summary>
    /// Gets or sets the field.
    /// </summary>
    /// <value>The field.</value>
    public string Field { get; set; }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Identifier { get; set; }

    /// <summary>
    /// Gets or sets the changed.
    /// </summary>
    /// <value>The changed.</value>
    public DateTime Changed { get; set; }

    /// <summary>
    /// Gets or sets the hash.
    /// </summary>
    /// <value>The hash.</value>
    public string Hash { get; set; }
}
