/*
 * Derives one worksite's conflict status from a shared list of conflicted constraints. It keeps
 * the entries whose WorksiteId equals the worksite's Id. The result is Blocking if any kept entry
 * is blocking, NonBlocking if there are entries but none block, and None otherwise.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class GetWorksitesConflictOutputBuilder
    {
        private Worksite worksite;
        private IEnumerable<ConflictedConstraint> conflictedConstraints;

        public GetWorksitesConflictOutputBuilder(Worksite worksite, IEnumerable<ConflictedConstraint> conflictedConstraints)
        {
            this.worksite = worksite;
            // A null list becomes an empty one, so Build returns None instead of throwing.
            this.conflictedConstraints = conflictedConstraints ?? new List<ConflictedConstraint>();
        }

        public WorksiteConflictStatus Build()
        {
            // The Where query is deferred, so each of the two Any calls below filters the list
            // again.
            var conflictsForThisWorksite = conflictedConstraints
                    .Where(x => x.WorksiteId == worksite.Id);

            if (conflictsForThisWorksite.Any())
            {
                // If at least one conflict is blocking, worksite conflict status is Blocking
                if (conflictsForThisWorksite.Any(x => x.BlockingConflict))
                {
                    return WorksiteConflictStatus.Blocking;
                }
                // No blocking conflict and at least one non-blocking conflict
                return WorksiteConflictStatus.NonBlocking;
            }
            return WorksiteConflictStatus.None;
        }
    }
}
