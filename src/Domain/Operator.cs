namespace Lordetro.Aquadvanced.Worksites.Domain;

public class Operator
{
    public Operator(string label)
    {
        Label = label;
    }

    public int? Id { get; init; }
    public string Label { get; }
}
