/*
 * Replaces referential asset types. The incoming models pass through FilterDuplicates, typed on
 * their int key and given the logger, are then mapped to AssetType domain objects, and are handed
 * as one batch to the repository's Update.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateAssetTypes : IUpdateAssetTypes, IUpdateReferentialData<AssetTypeModel, int>
{
    private readonly IAssetTypeRepository assetTypeRepository;
    private readonly ILogger<UpdateAssetTypes> logger;

    public UpdateAssetTypes(IAssetTypeRepository assetTypeRepository, ILogger<UpdateAssetTypes> logger)
    {
        this.assetTypeRepository = assetTypeRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<AssetTypeModel> inputs)
    {
        var filteredInputs = inputs.FilterDuplicates<AssetTypeModel, int>(logger).ToDomain();
        await assetTypeRepository.Update(filteredInputs);
    }
}
