namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// An element of the patrimony, hung under its parent; only selectable assets take configurations.
/// </summary>
public class Asset
{
    public Asset(string label, bool isSelectable)
    {
        Label = label;
        IsSelectable = isSelectable;
    }

    public Guid? Id { get; init; }
    public string? Label { get; set; }
    public bool IsSelectable { get; }
    public Asset? Parent { get; set; }
    public AssetType? AssetType { get; init; }
}
