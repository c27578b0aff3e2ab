namespace Lordetro.Aquadvanced.Worksites.Application.Ports
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Asset storage per data container. Every method defaults to container 1 when none is given.
    /// </summary>
    public interface IAssetRepository
    {
        /// <summary>
        /// Récupère le patrimoine "plat"
        /// </summary>
        Task<IEnumerable<Asset>> GetSelectableAssets(int dataContainerId = 1);

        /// <summary>
        /// Obtient par son identifiant
        /// </summary>
        /// <param name="assetId">Identifiant de l'équipement</param>
        /// <param name="dataContainerId">Identifiant du conteneur de données</param>
        Task<Asset> GetById(Guid assetId, int dataContainerId = 1);

        /// <summary>
        /// Met à jour une liste d'équipements
        /// </summary>
        /// <param name="assets">Liste des équipements</param>
        /// <param name="dataContainerId">Identifiant du conteneur de données</param>
        Task Update(IEnumerable<Asset> assets, int dataContainerId = 1);
    }
}
