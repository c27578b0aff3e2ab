/*
 * Request shape shared by the add and update rerouting use cases. Both cast ModeId to
 * ReroutingMode. Add replaces null destination values with empty strings, while update passes them
 * on.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;
public class WorksiteReroutingInput
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string ReroutedSubModel { get; set; }
    public string ReroutedNode { get; set; }
    public string DestinationSubModel { get; set; }
    public string DestinationNode { get; set; }
    public int ModeId { get; set; }
    public decimal Value { get; set; }
}
