namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;

/// <summary>
/// Represents the input configuration for a worksite.
/// </summary>
public class WorksiteConfigurationInput
{
    /// <summary>
    /// Gets or sets the start date of the worksite configuration.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date of the worksite configuration.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the asset associated with the worksite configuration.
    /// </summary>
    public Guid AssetId { get; set; }

    /// <summary>
    /// Gets or sets the label of the worksite configuration.
    /// </summary>
    public string? Label { get; set; }

    /// <summary>
    /// Gets or sets the value of the worksite configuration.
    /// </summary>
    public decimal? Value { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the unit associated with the worksite configuration.
    /// </summary>
    public int? UnitId { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the constraint associated with the worksite configuration.
    /// </summary>
    public int ConstraintId { get; set; }

    /// <summary>
    /// Gets or sets the custom fields for the worksite configuration.
    /// </summary>
    public System.Collections.Generic.IEnumerable<CustomFieldInput> CustomFields { get; set; }
}
