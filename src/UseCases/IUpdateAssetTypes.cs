namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the asset types.
/// </summary>
public interface IUpdateAssetTypes : IUpdateReferentialData<AssetTypeModel, int>;
