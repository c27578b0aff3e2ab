/*
 * Carries one rerouting as flat data: its time window, source and destination sub-model and node,
 * a numeric mode and a value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;
public class ReroutingDetails
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string ReroutedSubModel { get; set; }
    public string ReroutedNode { get; set; }
    public string DestinationSubModel { get; set; }
    public string DestinationNode { get; set; }
    public int Mode { get; set; }
    public decimal Value { get; set; }
}
