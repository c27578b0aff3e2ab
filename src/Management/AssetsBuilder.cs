/*
 * Turns flat asset records into a tree of Asset domain objects hanging under one shared default
 * root. Build maps every record to an Asset keyed by id, then links each to its parent, falling
 * back to the root when ParentId is missing or unknown. Finally it walks each chain upward and
 * cuts any cycle by re-attaching to the root.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared;

namespace Lordetro.Aquadvanced.Worksites.Application.Management;

internal class AssetsBuilder
{
    /// <summary>
    /// Shared root that receives orphaned assets and assets whose parent chain loops.
    /// </summary>
    private readonly Asset defaultParentAsset;
    private readonly List<AssetModel> assetsModels;
    private readonly List<AssetType> assetTypes;

    public AssetsBuilder(List<AssetModel> assetsModels, List<AssetType> assetTypes)
    {
        defaultParentAsset = new Asset(Constants.DefaultAssetLabel, false)
        {
            Id = Constants.DefaultAssetId
        };
        this.assetsModels = assetsModels;
        this.assetTypes = assetTypes;
    }

    public IEnumerable<Asset> Build()
    {
        // Duplicate record ids make ToDictionary throw; a type code with no match leaves AssetType
        // null, since List.Find returns the default.
        var assets = assetsModels.Select(assetModel => new Asset(assetModel.Name, assetModel.IsSelectable.Value)
        {
            Id = assetModel.Id,
            AssetType = assetTypes.Find(a => a.AssetCode == assetModel.AssetTypeCode)
        }).ToDictionary(a => a.Id!.Value, a => a);

        // The root joins the dictionary after mapping, so it is returned with the other assets.
        assets[defaultParentAsset.Id!.Value] = defaultParentAsset;
        foreach (var assetModel in assetsModels)
        {
            var asset = assets[assetModel.Id];
            asset.Parent = assetModel.ParentId.HasValue && assets.TryGetValue(assetModel.ParentId.Value, out var parentAssetData) ? parentAssetData : defaultParentAsset;
        }

        // Example: with A->B->A, walking from A adds A, then sees B's parent A already visited, so
        // B is re-parented to the root and the loop stops.
        foreach (var assetData in assets.Values)
        {
            var visitedParents = new HashSet<Guid>();
            for (var currentAsset = assetData; currentAsset != null; currentAsset = currentAsset.Parent)
            {
                if (currentAsset.Parent?.Id != null)
                {
                    if (visitedParents.Contains(currentAsset.Parent.Id.Value))
                    {
                        currentAsset.Parent = defaultParentAsset;
                        break;
                    }
                }
                // Added after the parent check, so a self-parented asset is caught on its second
                // step.
                visitedParents.Add(currentAsset.Id!.Value);
            }

            assetData.Label ??= string.Empty;
        }

        return assets.Values;
    }
}
