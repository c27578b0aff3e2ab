/*
 * Inbound shapes for synchronizing worksites: a worksite with a string id, optional operator,
 * reason and status ids, custom fields, and its configurations, each naming an asset, a constraint
 * and an optional unit.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteConfigurationValue
{
    /// <summary>
    /// Dates have setters while the other properties are init-only, so only dates can change after
    /// creation.
    /// </summary>
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Guid AssetId { get; init; }
    public string Label { get; init; }
    public decimal? Value { get; init; }
    public int? UnitId { get; init; }
    /// <summary>
    /// Required here, unlike the nullable UnitId.
    /// </summary>
    public int ConstraintId { get; init; }
    public IReadOnlyCollection<CustomFieldInput> CustomFields { get; init; }
}

public class WorksiteToSynchronized
{
    public string Id { get; init; }
    public string Name { get; init; }
    public string Code { get; init; }
    public int? OperatorId { get; init; }
    public int? ReasonId { get; init; }
    public string CustomReason { get; init; }
    /// <summary>
    /// As in WorksiteConfigurationValue, only the dates remain settable after initialization.
    /// </summary>
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int? StatusId { get; init; }
    public string Description { get; init; }
    public IReadOnlyCollection<WorksiteConfigurationValue> Configurations { get; init; }
    public IReadOnlyCollection<CustomFieldInput> CustomFields { get; init; }
}
