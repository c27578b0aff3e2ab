namespace Lordetro.Aquadvanced.Worksites.Application.Ports
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Asset-type storage. Unlike assets, these methods take no data container argument.
    /// </summary>
    public interface IAssetTypeRepository
    {
        /// <summary>
        /// Récupère les types d'équipements où on peut ajouter des métrés
        /// ceux qui ont un "AsssetTemplateID"
        /// </summary>
        Task<IEnumerable<AssetType>> GetAssetTypesLinkedToSelectableAssets();

        Task<IEnumerable<AssetType>> GetAssetTypes();

        /// <summary>
        /// Met à jour une liste d'équipements
        /// </summary>
        /// <param name="assetTypes">Liste des equipements</param>
        Task Update(IEnumerable<AssetType> assetTypes);
    }
}
