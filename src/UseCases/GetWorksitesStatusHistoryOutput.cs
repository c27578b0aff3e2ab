/*
 * One status-history entry of a worksite. EndDate and User are nullable, unlike StartDate.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesStatusHistoryOutput
{
    public int Id { get; set; }
    public SystemStatus SystemStatusId { get; set; }
    public string Label { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string? User { get; set; }
}
