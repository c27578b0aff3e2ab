/*
 * Flattened worksite returned by GetWorksitesExtended. Referenced entities are reduced to labels,
 * SystemStatus holds the system status id as text, and custom fields and configurations are nested
 * lists.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesExtendedOutput
{
    public Guid Id { get; set; }
    public string Name { get; set; } = null!;
    public string Code { get; set; } = null!;
    public string? Operator { get; set; }
    public string? Reason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string? Description { get; set; }
    public string Status { get; set; } = null!;
    public string SystemStatus { get; set; } = null!;
    public IEnumerable<GetWorksitesExtendedCustomFieldOutput> CustomFields { get; set; } = null!;
    public IEnumerable<GetWorksitesExtendedConfigurationOutput> Configurations { get; set; } = null!;
    public string? ExternApplication { get; set; }
    public string? ExternId { get; set; }
}
