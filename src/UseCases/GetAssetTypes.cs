/*
 * Returns the asset types the repository reports as linked to selectable assets, mapped to
 * AssetTypeModel through the lazy ToModels projection.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetAssetTypes : IGetAssetTypes
{
    private readonly IAssetTypeRepository assetTypeRepository;

    public GetAssetTypes(IAssetTypeRepository assetTypeRepository)
    {
        this.assetTypeRepository = assetTypeRepository;
    }

    public async Task<IEnumerable<AssetTypeModel>> Execute()
    {
        var assetTypes = await assetTypeRepository.GetAssetTypesLinkedToSelectableAssets();
        return assetTypes.ToModels();
    }
}
