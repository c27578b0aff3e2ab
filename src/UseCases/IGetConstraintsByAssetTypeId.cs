/*
 * Returns the constraints for one integer asset type id as output items.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetConstraintsByAssetTypeId
{
    Task<IEnumerable<GetConstraintsByAssetTypeIdOutput>> Execute(int assetTypeId);
}
