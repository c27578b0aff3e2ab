namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A time-bound setting of a constraint on an asset, with an optional value and unit.
/// </summary>
public class Configuration
{
    public Configuration(DateTime startDate, DateTime endDate, Asset asset, string label, Constraint constraint)
    {
        StartDate = startDate;
        EndDate = endDate;
        Asset = asset;
        Label = label;
        Constraint = constraint;
    }

    public Guid? Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Asset? Asset { get; }
    public string Label { get; }
    public Constraint? Constraint { get; }
    public decimal? Value { get; init; }
    public Unit? Unit { get; init; }
    public List<CustomField> CustomFields { get; init; } = new();
    public string? QuantityUnitLabel { get; init; }
}
