namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    using System;

    /// <summary>
    /// Permet de récupérer le contexte de rescherche pour obtenir les chantier métrés.
    /// </summary>
    public interface IWorksiteContextGetter
    {
        /// <summary>
        /// Base sur laquell on effectue la recherche.
        /// </summary>
        int? DataContainerId { get; }

        /// <summary>
        /// Lecture seule?
        /// </summary>
        bool IsReadonly { get; }

        /// <summary>
        /// Date de début de la tranche de recherche
        /// </summary>
        DateTime? MinDate { get; }

        /// <summary>
        /// Date de fin de la tranche de la recherche.
        /// </summary>
        DateTime? MaxDate { get; }
    }
}
