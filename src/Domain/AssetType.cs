namespace Lordetro.Aquadvanced.Worksites.Domain;

public class AssetType
{
    public AssetType(string label, string assetCode)
    {
        Label = label;
        AssetCode = assetCode;
    }

    public int? Id { get; init; }
    public string Label { get; }
    public string AssetCode { get; }
    public string? CssClassIcon { get; init; }
}
