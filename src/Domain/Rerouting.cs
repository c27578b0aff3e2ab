namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A time-bound rerouting of a node of a sub-model to a destination node.
/// </summary>
public class Rerouting
{
    public Rerouting(DateTime startDate, DateTime endDate, string reroutedSubModel, string reroutedNode, string destinationSubModel, string destinationNode, ReroutingMode mode, decimal value)
    {
        StartDate = startDate;
        EndDate = endDate;
        ReroutedSubModel = reroutedSubModel;
        ReroutedNode = reroutedNode;
        DestinationSubModel = destinationSubModel;
        DestinationNode = destinationNode;
        Mode = mode;
        Value = value;
    }

    public Guid? Id { get; set; }
    public DateTime StartDate { get; }
    public DateTime EndDate { get; }
    public string ReroutedSubModel { get; }
    public string ReroutedNode { get; }
    public string DestinationSubModel { get; }
    public string DestinationNode { get; }
    public ReroutingMode Mode { get; }
    public decimal Value { get; }
}
