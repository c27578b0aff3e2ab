namespace Lordetro.Aquadvanced.Worksites.Application.Conflicts
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System.Collections.Generic;

    /// <summary>
    /// Conflict queries and the import-time deactivation rules. "Registered constraints" are
    /// settings already recorded on assets, and each carries its worksite, configuration and active
    /// flag.
    /// </summary>
    public interface IWorksiteConflictsService
    {
        /// <summary>
        /// Calcule tous les conflits de tous les chantiers sur tous leur métrés
        /// </summary>
        /// <param name="registeredConstraints">liste des confilts déjà enregistrés</param>
        /// <param name="worksites">chantiers</param>
        IReadOnlyCollection<ConflictedConstraint> GetConflicts(List<RegisteredConstraint> registeredConstraints, IEnumerable<Worksite> worksites);

        /// <summary>
        /// Calcule tous les conflits de tous les métrés d'un chantier
        /// </summary>
        /// <param name="registeredConstraints">liste des confilts déjà enregistrés</param>
        /// <param name="worksite">chantier</param>
        IReadOnlyCollection<ConflictedConstraint> GetForecastConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite);

        /// <summary>
        /// calcule les conflits bloquants sur les chantiers métrés hors chantier courant
        /// </summary>
        /// <param name="registeredConstraints">liste des confilts déjà enregistrés</param>
        /// <param name="worksite">chantier courant</param>
        IReadOnlyCollection<RegisteredConstraint> GetBlockingConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite);

        /// <summary>
        /// calcule les conflits bloquants sur les chantiers métrés hors chantier courant
        /// </summary>
        /// <param name="registeredConstraints">liste des confilts déjà enregistrés</param>
        /// <param name="worksite">chantier courant</param>
        /// <param name="configuration">métré</param>
        IReadOnlyCollection<RegisteredConstraint> GetBlockingConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite, Configuration configuration);

        /// <summary>
        /// regarde s'il y a conflits entre les constraints et le métré en cours
        /// </summary>
        /// <param name="registeredConstraints">confilts </param>
        bool HasConflicts(List<RegisteredConstraint> registeredConstraints, Configuration configuration);

        /// <summary>
        /// gère la détection des conflits : bloquant, import, etc.
        /// </summary>
        /// <param name="context">contexte de la recherche</param>
        ConflictImportResult ManageConflictsOnSynchronize(ConflictImportContext context);
    }
}
