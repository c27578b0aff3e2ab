namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    using Lordetro.Aquadvanced.Worksites.Application.Ports;
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Worksite and data-container management. Containers are identified by integers, and a null
    /// min or max date leaves that side of the filter open.
    /// </summary>
    public interface IWorksiteManager
    {
        /// <summary>
        /// Obtient les chantiers
        /// </summary>
        /// <param name="request">Criteria</param>
        Task<IReadOnlyCollection<WorksiteDetails>> GetWorksitesAsync(WorksiteQueryCriteria request);

        /// <summary>
        /// Clone les métrés
        /// Compatibilité : supprime les métrés offline non marqué du conteneur de destination
        /// </summary>
        /// <param name="sourceDataContainerId">Identifiant de la base d'origine</param>
        /// <param name="newDataContainerId">Identifiant de la destination</param>
        /// <param name="minDate">Date de filtre</param>
        /// <param name="maxDate">Date de filtre</param>
        Task CloneDataContainerAsync(int sourceDataContainerId, int newDataContainerId, DateTime? minDate = null, DateTime? maxDate = null);

        /// <summary>
        /// Supprime une base de données.
        /// </summary>
        /// <param name="dataContainerId">Identifiant de la base d'origine</param>
        Task DeleteDataContainerAsync(int dataContainerId);

        /// <summary>
        /// Création d'une base de données.
        /// </summary>
        /// <param name="newDataContainerId">Identifiant de la base d'origine</param>
        /// <param name="minDate">Date de filtre</param>
        /// <param name="maxDate">Date de filtre</param>
        Task CreateDataContainerAsync(int newDataContainerId, DateTime? minDate = null, DateTime? maxDate = null);

        /// <summary>
        /// Ajoute une configuration existante
        /// </summary>
        /// <param name="configuration">Configuration</param>
        Task InjectConfiguration(WorksiteConfiguration configuration);

        /// <summary>
        /// Ajoute du patrimoine existant
        /// </summary>
        /// <param name="assets">je patrimoine</param>
        Task InjectPatrimony(IReadOnlyCollection<AssetModel> assets);
    }
}
