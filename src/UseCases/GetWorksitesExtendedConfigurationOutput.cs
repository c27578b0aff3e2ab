/*
 * Flat output for one worksite configuration: dates, asset id and label, value with optional unit,
 * constraint label and its configuration-level custom fields.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesExtendedConfigurationOutput
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Guid AssetId { get; set; }
    public string? Asset { get; set; }
    public string Label { get; set; } = null!;
    public decimal? Value { get; set; }
    public string? Unit { get; set; }
    public string Constraint { get; set; } = null!;
    public IEnumerable<GetWorksitesExtendedCustomFieldOutput>? CustomFields { get; set; }
}
