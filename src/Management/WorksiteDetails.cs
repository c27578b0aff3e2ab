/*
 * Read model for a worksite, giving operator, reason and status both as text and id, with its
 * custom fields, configurations, reroutings and external origin.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class WorksiteDetails
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Operator { get; set; }
    public int? OperatorId { get; set; }
    public string Reason { get; set; }
    public int? ReasonId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }
    public int? StatusId { get; set; }
    /// <summary>
    /// Text only, with no matching id, unlike Status.
    /// </summary>
    public string SystemStatus { get; set; }
    public IReadOnlyCollection<CustomFieldDetails> CustomFields { get; set; }
    public IReadOnlyCollection<ConfigurationDetails> Configurations { get; set; }
    public IReadOnlyCollection<ReroutingDetails> Reroutings { get; set; }
    /// <summary>
    /// Together with ExternId, names the outside application a worksite came from; UpdateWorksite
    /// limits edits when ExternApplication is set.
    /// </summary>
    public string ExternApplication { get; set; }
    public string ExternId { get; set; }
    public bool IsActive { get; set; }
}
