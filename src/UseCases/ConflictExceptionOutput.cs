namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

/// <summary>
/// Represents the output for a conflict exception.
/// </summary>
public class ConflictExceptionOutput : IExceptionData
{
    /// <inheritdoc />
    public string ErrorCode { get; } = "ERR_CONFLIT";

    /// <summary>
    /// Gets or sets the data of the conflict.
    /// </summary>
    public IEnumerable<ConflictWorksitesOutput> Data { get; set; }
}

/// <summary>
/// Represents the output for conflicts within a worksite.
/// </summary>
public class ConflictWorksitesOutput
{
    /// <summary>
    /// Gets or sets the name of the worksite.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the code of the worksite, which identifies it uniquely.
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Gets or sets the start date of the worksite.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date of the worksite.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Gets or sets the configurations that are conflictual for the worksite.
    /// </summary>
    public IEnumerable<ConflictConfigurationOutput> Configurations { get; set; }
}

/// <summary>
/// Represents the output for a conflict configuration.
/// </summary>
public class ConflictConfigurationOutput
{
    /// <summary>
    /// Gets or sets the start date of the configuration.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date of the configuration.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Gets or sets the label of the configuration.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// Gets or sets the constraint label of the configuration.
    /// </summary>
    public string Constraint { get; set; }

    /// <summary>
    /// Gets or sets the value of the configuration.
    /// </summary>
    public decimal? Value { get; set; }
}

/// <summary>
/// Turns the constraints found in conflict into one error payload, with each conflicting worksite
/// listed once.
/// </summary>
internal static class ConflictWorksitesOutputMapping
{
    /// <summary>
    /// Grouping by WorksiteId means three clashing configurations from two worksites yield two
    /// entries; a collection with nothing in it yields empty Data.
    /// </summary>
    public static ConflictExceptionOutput ToOutput(this IReadOnlyCollection<RegisteredConstraint> registeredConstraints) =>
        new ConflictExceptionOutput
        {
            Data = registeredConstraints
                .GroupBy(x => x.WorksiteId)
                .Select(w => w.ToOutput())
                .ToList()
        };

    /// <summary>
    /// A group from GroupBy always has at least one element, so First() cannot throw here.
    /// </summary>
    private static ConflictWorksitesOutput ToOutput(
        this IGrouping<Guid, RegisteredConstraint> registeredConstraintGroup
    )
    {
        // Worksite-level fields are read from the first entry only, on the assumption that every
        // entry in the group repeats the same worksite name, code and dates.
        var worksite = registeredConstraintGroup.First();

        return new ConflictWorksitesOutput
        {
            Name = worksite.WorksiteName,
            Code = worksite.WorksiteCode,
            StartDate = worksite.WorksiteStartDate,
            EndDate = worksite.WorksiteEndDate,
            Configurations = registeredConstraintGroup.ToList().ToOutput()
        };
    }

    /// <summary>
    /// The group is materialised to a List so that this overload is chosen, not the single-item
    /// one.
    /// </summary>
    private static List<ConflictConfigurationOutput> ToOutput(
        this List<RegisteredConstraint> configurations
    ) => configurations.Select(c => c.ToOutput()).ToList();

    private static ConflictConfigurationOutput ToOutput(this RegisteredConstraint configuration) =>
        new ConflictConfigurationOutput
        {
            StartDate = configuration.ConfigurationStartDate,
            EndDate = configuration.ConfigurationEndDate,
            Label = configuration.ConfigurationLabel,
            Constraint = configuration.ConstraintLabel,
            Value = configuration.ConstraintValue
        };
}
