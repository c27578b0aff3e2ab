namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A stored configuration as the conflict rules see it, with its worksite and constraint copied
/// beside it.
/// </summary>
public class RegisteredConstraint
{
    public Guid WorksiteId { get; init; }
    public string WorksiteName { get; init; } = string.Empty;
    public string WorksiteCode { get; init; } = string.Empty;
    public DateTime WorksiteStartDate { get; init; }
    public DateTime WorksiteEndDate { get; init; }
    public bool WorksiteIsActive { get; set; }
    public Guid ConfigurationId { get; init; }
    public string ConfigurationLabel { get; init; } = string.Empty;
    public DateTime ConfigurationStartDate { get; init; }
    public DateTime ConfigurationEndDate { get; init; }
    public Guid AssetId { get; init; }
    public int ConstraintId { get; init; }
    public string ConstraintLabel { get; init; } = string.Empty;
    public int? ConstraintConflictGroupID { get; init; }
    public decimal? ConstraintValue { get; init; }
}
