namespace Lordetro.Aquadvanced.Worksites.Domain;

public class Unit
{
    public Unit(string label)
    {
        Label = label;
    }

    public int? Id { get; init; }
    public string Label { get; }
}
