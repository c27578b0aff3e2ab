/*
 * Output shape for a rerouting, together with extension methods that map one Rerouting or a
 * sequence of them to it. The sequence version is lazy and maps each item as the caller
 * enumerates.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteReroutingOutput
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string ReroutedSubModel { get; set; }
    public string ReroutedNode { get; set; }
    public string DestinationSubModel { get; set; }
    public string DestinationNode { get; set; }
    public int ModeId { get; set; }
    public decimal Value { get; set; }
}
internal static class WorksiteReroutingOutputMapping
{
    /// <summary>
    /// A rerouting with no Id is given Guid.Empty, so callers cannot tell it apart from an id that
    /// really is empty.
    /// </summary>
    public static WorksiteReroutingOutput ToOutput(this Rerouting rerouting)
    {
        return new WorksiteReroutingOutput
        {
            Id = rerouting.Id??Guid.Empty,
            StartDate = rerouting.StartDate,
            EndDate = rerouting.EndDate,
            ReroutedNode = rerouting.ReroutedNode,
            ReroutedSubModel = rerouting.ReroutedSubModel,
            DestinationNode = rerouting.DestinationNode,
            DestinationSubModel = rerouting.DestinationSubModel,
            ModeId = (int)rerouting.Mode,
            Value = rerouting.Value,
        };
    }
    /// <summary>
    /// Maps through the single-item ToOutput, yielding each result as it is reached, so nothing is
    /// mapped until the sequence is enumerated.
    /// </summary>
    public static IEnumerable<WorksiteReroutingOutput> ToOutput(this IEnumerable<Rerouting> reroutings)
    {
        foreach (var rerouting in reroutings)
        {
            yield return rerouting.ToOutput();
        }
    }
}
