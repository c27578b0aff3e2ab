/*
 * Detects conflicts between worksite configurations and registered constraints, and during
 * synchronisation deactivates worksites whose configurations conflict. Every public method goes
 * through GetRegisteredConstraintsInConflicts, which matches one configuration against registered
 * constraints on the same asset with overlapping dates. The matches are then narrowed with
 * ForecastFilter or BlockingConflictFilter. ManageConflictsOnSynchronize runs four passes in a
 * fixed order over one ConflictImportContext. Each pass can set a worksite's IsActive and a
 * registered constraint's WorksiteIsActive to false, and later passes read those flags, so
 * deactivations carry over from one pass to the next.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Conflicts
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class WorksiteConflictsService : IWorksiteConflictsService
    {
        /// <summary>
        /// Results are concatenated worksite by worksite with no deduplication, so a registered
        /// constraint conflicting with two worksites appears once for each.
        /// </summary>
        public IReadOnlyCollection<ConflictedConstraint> GetConflicts(List<RegisteredConstraint> registeredConstraints, IEnumerable<Worksite> worksites)
        {
            List<ConflictedConstraint> result = new();
            foreach (var worksite in worksites)
            {
                var worksiteConflicts = GetForecastConflicts(registeredConstraints, worksite);
                result.AddRange(worksiteConflicts);
            }

            return result;
        }

        public IReadOnlyCollection<ConflictedConstraint> GetForecastConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite)
        {
            List<ConflictedConstraint> result = new();

            foreach (var configuration in worksite.Configurations)
            {
                var rcInConflicts = GetRegisteredConstraintsInConflicts(registeredConstraints, configuration);
                // Yields one ConflictedConstraint per pair of configuration and conflicting
                // constraint. The last argument is the ForecastFilter flag, which does not depend
                // on whether this worksite is active.
                result.AddRange(rcInConflicts.Select(x => new ConflictedConstraint(worksite.Id.Value, configuration.Id.Value, x, ForecastFilter(worksite, x))));
            }

            return result;
        }

        /// <summary>
        /// True as soon as any registered constraint conflicts with this configuration, whatever
        /// its worksite or active state.
        /// </summary>
        public bool HasConflicts(List<RegisteredConstraint> registeredConstraints, Configuration configuration)
        {
            var rcInConflicts = GetRegisteredConstraintsInConflicts(registeredConstraints, configuration);
            return rcInConflicts.Any();
        }

        public IReadOnlyCollection<RegisteredConstraint> GetBlockingConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite)
        {
            // The set collapses a constraint matched by several configurations of the worksite, as
            // far as RegisteredConstraint equality allows.
            var registeredConstraintsInConflicts = new HashSet<RegisteredConstraint>();

            foreach (var configuration in worksite.Configurations)
            {
                foreach (var rc in GetRegisteredConstraintsInConflicts(registeredConstraints, configuration))
                {
                    registeredConstraintsInConflicts.Add(rc);
                }
            }

            // Constraints on this worksite always block. Constraints on other worksites block only
            // when both worksites are active.
            return registeredConstraintsInConflicts.Where(rc => BlockingConflictFilter(worksite, rc)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Same filtering as the overload above, limited to one configuration, so no deduplication
        /// is needed.
        /// </summary>
        public IReadOnlyCollection<RegisteredConstraint> GetBlockingConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite, Configuration configuration)
        {
            var registeredConstraintsInConflicts = GetRegisteredConstraintsInConflicts(registeredConstraints, configuration);

            return registeredConstraintsInConflicts.Where(rc => BlockingConflictFilter(worksite, rc)).ToList().AsReadOnly();
        }

        public ConflictImportResult ManageConflictsOnSynchronize(ConflictImportContext context)
        {
            var result = new ConflictImportResult();

            // The order matters: a worksite deactivated by an earlier pass is skipped by the later
            // passes, which only take active worksites. Its constraints also stop counting as
            // being on another active worksite.
            ManageInnerConflicts(context, result);
            ManageExternalConflictsForAddedWorksites(context, result);
            ManageUpdatedWorksitesConflictsWithUpdatedWorksites(context, result);
            ManageUpdatedWorksitesConflictsWithUnModifiedWorksites(context, result);

            return result;
        }

        #region gestions des confilts internes

        private void ManageInnerConflicts(ConflictImportContext context, ConflictImportResult result)
        {
            HashSet<string> worksitesToInactives = new HashSet<string>();

            // Includes inactive worksites too, because a clash between a worksite's own
            // configurations is checked regardless of state.
            var updatableWorksites = context.AddedWorksites.Concat(context.UpdatedWorksites).ToList();
            foreach (var worksite in updatableWorksites)
            {
                if (HasInternalConflicts(context.RegisteredConstraints, worksite))
                {
                    worksitesToInactives.Add(worksite.ExternId);
                }
            }

            MarkWorksiteAsInactive(context.RegisteredConstraints, result, worksitesToInactives, updatableWorksites);
        }

        private bool HasInternalConflicts(List<RegisteredConstraint> registeredConstraints, Worksite worksite)
        {
            var registeredConstraintsInConflicts = new HashSet<RegisteredConstraint>();
            foreach (var configuration in worksite.Configurations)
            {
                foreach (var rc in GetRegisteredConstraintsInConflicts(registeredConstraints, configuration))
                {
                    registeredConstraintsInConflicts.Add(rc);
                }
            }

            // GetRegisteredConstraintsInConflicts already drops the constraint of the same
            // configuration, so a match here means two different configurations of this worksite
            // clash.
            return registeredConstraintsInConflicts.Any(rc => RegisteredConstraintIsOnCurrentWorksite(rc, worksite));
        }

        #endregion

        #region gestion de conflits externes pour les worksites ajoutés

        private void ManageExternalConflictsForAddedWorksites(ConflictImportContext context, ConflictImportResult result)
        {
            HashSet<string> worksitesToInactives = new HashSet<string>();

            // Inactive added worksites are skipped. For the rest, any blocking conflict, internal
            // or with another active worksite, deactivates them.
            var activeAddedWorksites = context.AddedWorksites.Where(w => w.IsActive).ToList();
            foreach (var worksite in activeAddedWorksites)
            {
                var registeredConstraintBlockingConflicts = GetBlockingConflicts(context.RegisteredConstraints, worksite);
                if (registeredConstraintBlockingConflicts.Any())
                {
                    worksitesToInactives.Add(worksite.ExternId);
                }
            }

            MarkWorksiteAsInactive(context.RegisteredConstraints, result, worksitesToInactives, activeAddedWorksites);
        }

        #endregion

        #region gestion des conflits de worksites modifiés, avec worksites modifiés

        private void ManageUpdatedWorksitesConflictsWithUpdatedWorksites(ConflictImportContext context, ConflictImportResult result)
        {
            HashSet<string> worksitesToInactives = new HashSet<string>();

            List<Worksite> activeUpdatedWorksites = context.UpdatedWorksites.Where(w => w.IsActive).ToList();
            foreach (Worksite worksite in activeUpdatedWorksites)
            {
                var worksiteConflicts = GetBlockingConflicts(context.RegisteredConstraints, worksite);

                // Si fonction bloquante sur worksites en cours de mise à jour, il faut bloquer
                var conflictsInUpdated = worksiteConflicts
                    .Where(conflit => context.UpdatedWorksites.Any(w => w.Id == conflit.WorksiteId))
                    .Select(x => x.WorksiteId).ToList();

                // The id list can include the worksite's own id, since constraints on the current
                // worksite always pass BlockingConflictFilter.
                if (conflictsInUpdated.Count > 0)
                {
                    // A flag is added only if at least one still-active updated worksite carries
                    // one of the conflicting ids. The id added is that of the worksite being
                    // examined. Since marking happens after the loop, every worksite in this pass
                    // is judged against the same active states.
                    activeUpdatedWorksites.Where(x => conflictsInUpdated.Contains(x.Id.Value))
                        .ToList()
                        .ForEach(x =>
                        {
                            // comme il a des conflits sur d'autres worksites mis à jour, il faut bloquer les worksites concernés
                            worksitesToInactives.Add(worksite.ExternId);
                        });
                }
            }

            MarkWorksiteAsInactive(context.RegisteredConstraints, result, worksitesToInactives, activeUpdatedWorksites);
        }

        #endregion

        #region gestion des conflits de worksites modifiés, avec worksites non modifiés

        private void ManageUpdatedWorksitesConflictsWithUnModifiedWorksites(ConflictImportContext context, ConflictImportResult result)
        {
            HashSet<string> worksitesToInactives = new HashSet<string>();

            List<Worksite> activeUpdatedWorksites = context.UpdatedWorksites.Where(w => w.IsActive).ToList();
            foreach (Worksite worksite in activeUpdatedWorksites)
            {
                var worksiteConflicts = GetBlockingConflicts(context.RegisteredConstraints, worksite);

                // Si fonction bloquante sur worksites non modifiés exclus de cet import, il faut bloquer
                var rcConflictsOnUnModifiedWorksites = worksiteConflicts
                    .Where(conflit => !context.UpdatedWorksites.Any(w => w.Id == conflit.WorksiteId))
                    .Select(x => x.WorksiteId).ToList();

                if (rcConflictsOnUnModifiedWorksites.Count > 0)
                {
                    worksitesToInactives.Add(worksite.ExternId);
                }
            }

            MarkWorksiteAsInactive(context.RegisteredConstraints, result, worksitesToInactives, activeUpdatedWorksites);
        }

        #endregion

        #region mark worksite as inactive

        /// <summary>
        /// ExternIds come from a HashSet, so each worksite is marked once even if several checks
        /// flagged it.
        /// </summary>
        private void MarkWorksiteAsInactive(List<RegisteredConstraint> registeredConstraints, ConflictImportResult result, HashSet<string> worksitesToInactives, List<Worksite> worksites)
        {
            foreach (var worksiteId in worksitesToInactives)
            {
                // First throws if no worksite has this ExternId. The callers only collect
                // ExternIds from this same list.
                var worksite = worksites.First(x => x.ExternId == worksiteId);

                worksite.IsActive = false;
                result.MarkWorksiteAsInactive(worksite.ExternId);

                //worksite becomes unactive, so registered constraint become unactive too
                foreach (var rc in registeredConstraints.Where(x => x.WorksiteId == worksite.Id))
                {
                    // Clearing this flag makes RegisteredConstraintIsOnOtherActiveWorksite false
                    // for these constraints, so they no longer block other worksites in later
                    // passes.
                    rc.WorksiteIsActive = false;
                }
            }
        }

        #endregion

        #region filtres pivots

        /// <summary>
        /// Example: with the current worksite inactive, a constraint on another active worksite
        /// does not block, but a constraint on the current worksite still does.
        /// </summary>
        private static bool BlockingConflictFilter(Worksite worksite, RegisteredConstraint rc)
        {
            return (CurrentWorksiteIsActive(worksite) && RegisteredConstraintIsOnOtherActiveWorksite(rc, worksite)) || RegisteredConstraintIsOnCurrentWorksite(rc, worksite);
        }

        /// <summary>
        /// Unlike the blocking filter, this ignores whether the current worksite is active.
        /// </summary>
        private static bool ForecastFilter(Worksite worksite, RegisteredConstraint rc)
        {
            return RegisteredConstraintIsOnOtherActiveWorksite(rc, worksite) || RegisteredConstraintIsOnCurrentWorksite(rc, worksite);
        }

        #endregion

        #region lexicons

        /// <summary>
        /// Both the constraint's worksite flag and an id different from the current worksite are
        /// required.
        /// </summary>
        private static bool RegisteredConstraintIsOnOtherActiveWorksite(RegisteredConstraint rc, Worksite w)
        {
            return rc.WorksiteIsActive && rc.WorksiteId != w.Id;
        }

        private static bool CurrentWorksiteIsActive(Worksite w)
        {
            return w.IsActive;
        }

        private static bool RegisteredConstraintIsOnCurrentWorksite(RegisteredConstraint rc, Worksite w)
        {
            return rc.WorksiteId == w.Id;
        }

        private static List<RegisteredConstraint> GetRegisteredConstraintsInConflicts(List<RegisteredConstraint> registeredConstraints, Configuration configuration)
        {
            // A null list is treated as empty, so every caller gets no conflicts instead of an
            // exception.
            if (registeredConstraints is null)
            {
                return new List<RegisteredConstraint>();
            }

            return registeredConstraints
                .Where(rc =>
                {
                    // A constraint never conflicts with its own configuration, and only
                    // constraints on the same asset are compared.
                    if (rc.ConfigurationId == configuration.Id || rc.AssetId != configuration.Asset.Id)
                        return false;

                    if (!IsWithinDateRange(rc, configuration))
                        return false;

                    // Any one of the three rules is enough. The same-constraint rule applies
                    // whether or not conflict groups are set.
                    return (IsWithinSameConflictGroup(rc, configuration) ||
                            IsConstraintExclusive(rc, configuration) ||
                            IsSameConstraintButDifferentValue(rc, configuration));
                })
                .ToList();
        }

        // Début inclus
        private static bool IsWithinDateRange(RegisteredConstraint rc, Configuration configuration)
        {
            // Times are rounded to minutes and the comparisons are strict, so ranges that only
            // touch do not overlap. Example: a constraint from 08:00 to 10:00 against a
            // configuration from 10:00 to 12:00 gives 08:00 < 12:00 true, but 10:00 > 10:00 false,
            // so there is no conflict. The min and max sentinels mark open-ended bounds.
            return (rc.ConfigurationStartDate == DateTimeHelper.UtcMinValue || rc.ConfigurationStartDate.RoundToMinutes() < configuration.EndDate.RoundToMinutes()) &&
                   (rc.ConfigurationEndDate == DateTimeHelper.UtcMaxValue || rc.ConfigurationEndDate.RoundToMinutes() > configuration.StartDate.RoundToMinutes());
        }

        /// <summary>
        /// Both groups must be set and equal. Two null groups fall to IsConstraintExclusive
        /// instead.
        /// </summary>
        private static bool IsWithinSameConflictGroup(RegisteredConstraint rc, Configuration configuration)
        {
            return rc.ConstraintConflictGroupID != null && configuration.Constraint.ConstraintConflictGroupID != null &&
                   rc.ConstraintConflictGroupID == configuration.Constraint.ConstraintConflictGroupID;
        }

        /// <summary>
        /// Without any group, any two different constraints on the same asset exclude each other.
        /// Example: constraint ids A and B, both ungrouped, conflict.
        /// </summary>
        private static bool IsConstraintExclusive(RegisteredConstraint rc, Configuration configuration)
        {
            return rc.ConstraintConflictGroupID == null &&
                   configuration.Constraint.ConstraintConflictGroupID == null &&
                   rc.ConstraintId != configuration.Constraint.Id;
        }

        /// <summary>
        /// The same constraint with equal values does not conflict. Example: the same constraint
        /// with value 3 against value 5 does.
        /// </summary>
        private static bool IsSameConstraintButDifferentValue(RegisteredConstraint rc, Configuration configuration)
        {
            return rc.ConstraintId == configuration.Constraint.Id &&
                    rc.ConstraintValue != configuration.Value;
        }

        #endregion
    }
}
