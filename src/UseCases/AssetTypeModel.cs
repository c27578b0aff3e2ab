using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class AssetTypeModel : IReferentialData<int>
{
    public int Id { get; set; }
    public string Label { get; set; }
    public string AssetCode { get; set; }
    public string CssClassIcon { get; set; }
}

internal static class AssetTypeModelMapping
{
    public static AssetTypeModel ToModel(this AssetType assetType)
    {
        return new AssetTypeModel
        {
            Id = assetType.Id ?? 0,
            Label = assetType.Label,
            AssetCode = assetType.AssetCode,
            CssClassIcon = assetType.CssClassIcon,
        };
    }

    public static IEnumerable<AssetTypeModel> ToModels(this IEnumerable<AssetType> assetTypes)
    {
        return assetTypes.Select(c => c.ToModel());
    }

    public static IEnumerable<AssetType> ToDomain(this IEnumerable<AssetTypeModel> assetTypeModels)
    {
        // Label and AssetCode go through the constructor; Id and the icon class are set afterwards
        // by the initializer.
        return assetTypeModels.Select(a => new AssetType(a.Label, a.AssetCode)
        {
            Id = a.Id,
            CssClassIcon = a.CssClassIcon,
        });
    }
}
