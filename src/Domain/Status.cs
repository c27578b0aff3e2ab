namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A worksite status as the users name it, tied to one system status.
/// </summary>
public class Status
{
    public Status(string label, SystemStatus systemStatusId)
    {
        Label = label;
        SystemStatusId = systemStatusId;
    }

    public int? Id { get; init; }
    public string Label { get; }
    public SystemStatus SystemStatusId { get; }
}
