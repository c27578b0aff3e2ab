/*
 * Read model for one worksite configuration, giving asset, unit and constraint both as display
 * text and as id, with its custom fields.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class ConfigurationDetails
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Guid AssetId { get; set; }
    public string Asset { get; set; }
    public string Label { get; set; }
    public decimal? Value { get; set; }
    public string Unit { get; set; }
    public int? UnitId { get; set; }
    public string Constraint { get; set; }
    public int? ConstraintId { get; set; }
    public IReadOnlyCollection<CustomFieldDetails> CustomFields { get; set; }
}

/// <summary>
/// One custom field as flat strings: identifier, type name, label and value, ready for display.
/// </summary>
public class CustomFieldDetails
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string Label { get; set; }
    public string Value { get; set; }
}
