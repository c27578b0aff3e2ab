/*
 * Returns all asset types as AssetTypeModel items and takes no parameters.
 */
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetAssetTypes
{
    Task<IEnumerable<AssetTypeModel>> Execute();
}
