/*
 * Maps conflicted constraints into a WorksiteConflictsOutput, one entry per constraint in the
 * collection's order. The public ToOutput builds the list eagerly. The private extension flattens
 * each conflict, taking the conflicting worksite's id, name and active flag from its registered
 * constraint and turning every id into a string.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public static class WorksiteConflictOutputMapping
{
    public static WorksiteConflictsOutput ToOutput(IReadOnlyCollection<ConflictedConstraint> conflictedConstraints)
        => new() { Conflicts = conflictedConstraints.Select(w => w.ToOutput()).ToList() };

    private static WorksiteConflictOutput ToOutput(this ConflictedConstraint conflictedConstraint)
        => new()
        {
            WorksiteId = conflictedConstraint.WorksiteId.ToString(),
            ConfigurationId = conflictedConstraint.ConfigurationId.ToString(),
            ConflictWorksiteId = conflictedConstraint.RegisteredConstraint.WorksiteId.ToString(),
            ConflictWorksiteName = conflictedConstraint.RegisteredConstraint.WorksiteName,
            ConflictWorksiteIsActive = conflictedConstraint.RegisteredConstraint.WorksiteIsActive,
            BlockingConflict = conflictedConstraint.BlockingConflict
        };
}
