/*
 * Carries a worksite to callers as flat values. The related operator, reason and status appear
 * only as ids, and nested configurations, reroutings and custom fields appear as their own output
 * lists.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteOutput
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public string? Code { get; set; }
    public int? OperatorId { get; set; }
    public int? ReasonId { get; set; }
    public string? CustomReason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Holds 0 when the stored status has no id.
    /// </summary>
    public int StatusId { get; set; }
    public string? Description { get; set; }
    public List<WorksiteConfigurationOutput>? Configurations { get; set; }
    public List<WorksiteReroutingOutput>? Reroutings { get; set; }
    public List<CustomFieldOutput>? CustomFields { get; set; }
    public string? ExternApplication { get; set; }
    public string? ExternId { get; set; }
    public bool IsActive { get; set; }
}
