namespace Lordetro.Aquadvanced.Worksites.Domain;

public class Reason
{
    public Reason(string label)
    {
        Label = label;
    }

    public int? Id { get; init; }
    public string Label { get; }
}
