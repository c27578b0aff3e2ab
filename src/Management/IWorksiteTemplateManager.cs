namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Templates are built from a worksite and replayed onto another. The template-application
    /// methods require an explicit data container, while creation defaults to container 1.
    /// </summary>
    public interface IWorksiteTemplateManager
    {
        /// <summary>
        /// Permet de créer un template à partir d'un chantier.
        /// </summary>
        /// <param name="worksiteId">L'identifiant du chantier</param>
        /// <param name="userName">Le nom de l'utilisateur</param>
        /// <param name="dataContainerId">Le conteneur de données du chantier</param>
        /// <returns>Le template créé</returns>
        Task<WorksiteTemplate> CreateWorksiteTemplateAsync(System.Guid worksiteId, string userName, int dataContainerId = 1);

        /// <summary>
        /// Permet de récupérer les templates
        /// </summary>
        /// <returns>Les templates</returns>
        Task<IReadOnlyCollection<WorksiteTemplate>> GetWorksiteTemplatesAsync();

        /// <summary>
        /// Permet de récupérer les métrés d'un template que l'on ne peut pas ajouter au chantier
        /// </summary>
        /// <param name="templateId">L'identifiant du template</param>
        /// <param name="worksiteId">L'identifiant du chantier</param>
        /// <param name="dataContainerId">Le conteneur de données des chantiers</param>
        /// <returns>Les metrés qu'on ne peut pas ajouter</returns>
        Task<IReadOnlyCollection<TemplateError>> GetTemplateConfigurationsThatCannotBeAddedToWorksiteAsync(System.Guid templateId, System.Guid worksiteId, int dataContainerId);

        /// <summary>
        /// Permet d'ajouter les metrés d'un template au chantier
        /// </summary>
        /// <param name="templateId">L'identifiant du template</param>
        /// <param name="worksiteId">L'identifiant du chantier</param>
        /// <param name="dataContainerId">Le conteneur de données des chantiers</param>
        Task<AddTemplateConfigurationToWorksiteOutput> AddTemplateConfigurationToWorksiteAsync(System.Guid templateId, System.Guid worksiteId, int dataContainerId);

        /// <summary>
        /// Utiliser pour supprimer un template
        /// </summary>
        /// <param name="templateId">L'identifiant du template à supprimer</param>
        Task DeleteWorksiteTemplateAsync(System.Guid templateId);
    }
}
