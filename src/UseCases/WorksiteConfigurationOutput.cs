namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Collections.Generic;
using Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// Represents the output configuration for a worksite.
/// </summary>
public class WorksiteConfigurationOutput
{
    /// <summary>
    /// Gets or sets the unique identifier of the worksite configuration.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the start date of the worksite configuration.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date of the worksite configuration.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Gets or sets the asset associated with the worksite configuration.
    /// </summary>
    public string? Asset { get; set; }

    /// <summary>
    /// Gets or sets the label of the worksite configuration.
    /// </summary>
    public string? Label { get; set; }

    /// <summary>
    /// Gets or sets the value of the worksite configuration.
    /// </summary>
    public decimal? Value { get; set; }

    /// <summary>
    /// Gets or sets the quantity id for the worksite configuration.
    /// </summary>
    public Guid? QuantityId { get; set; }

    /// <summary>
    /// Gets or sets the unit of the worksite configuration.
    /// </summary>
    public string? Unit { get; set; }

    /// <summary>
    /// Gets or sets the constraint of the worksite configuration.
    /// </summary>
    public string? Constraint { get; set; }
}

internal static class WorksiteConfigurationOutputMapping
{
    /// <summary>
    /// A configuration without an id maps to Guid.Empty rather than failing.
    /// </summary>
    public static WorksiteConfigurationOutput ToOutput(this Configuration configuration) =>
        new WorksiteConfigurationOutput
        {
            Id = configuration.Id ?? Guid.Empty,
            StartDate = configuration.StartDate,
            EndDate = configuration.EndDate,
            Asset = configuration.Asset.Parent?.Label + " - " + configuration.Asset.Label,
            Label = configuration.Label,
            Value = configuration.Value,
            Unit = configuration.QuantityUnitLabel ?? configuration.Unit?.Label,
            Constraint = configuration.Constraint.Label
        };

    /// <summary>
    /// Deferred: each configuration is mapped only when enumerated, and again on every enumeration.
    /// </summary>
    public static IEnumerable<WorksiteConfigurationOutput> ToOutput(
        this IEnumerable<Configuration> configurations
    )
    {
        foreach (var configuration in configurations)
        {
            yield return configuration.ToOutput();
        }
    }
}
