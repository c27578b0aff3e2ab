/*
 * Reads the selectable assets of one data container (container 1 when none is given) and maps them
 * to rows with a parent-prefixed label.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetSelectableAssets : IGetSelectableAssets
{
    private readonly IAssetRepository assetRepository;

    public GetSelectableAssets(IAssetRepository assetRepository)
    {
        this.assetRepository = assetRepository;
    }

    public async Task<IEnumerable<SelectableAssetOutput>> Execute(int dataContainerId = 1)
    {
        var assets = await assetRepository.GetSelectableAssets(dataContainerId);
        return assets.ToOutput();
    }
}
