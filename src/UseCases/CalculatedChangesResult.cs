/*
 * Carries the outcome of comparing stored worksites with incoming ones: the worksites already
 * present, the ids to create and the ids to delete. Each is set once through the constructor.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class CalculatedChangesResult
{
    public CalculatedChangesResult(List<Domain.Worksite>? existingWorksites,
        HashSet<string?>? worksiteIdsToCreate,
        HashSet<string>? worksiteIdsToDelete)
    {
        ExistingWorksites = existingWorksites;
        WorksiteIdsToCreate = worksiteIdsToCreate;
        WorksiteIdsToDelete = worksiteIdsToDelete;
    }

    public List<Domain.Worksite>? ExistingWorksites { get; }
    public HashSet<string?>? WorksiteIdsToCreate { get; }
    public HashSet<string>? WorksiteIdsToDelete { get; }
}
