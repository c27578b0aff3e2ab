/*
 * Loads one worksite by id within a data container, asks a ConflictsHandler for that worksite's
 * forecast conflicts and maps the resulting conflicted constraints into a WorksiteConflictsOutput.
 * The same repository instance serves both the lookup here and the handler.
 */
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksiteConflicts : IGetWorksiteConflicts
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly ConflictsHandler conflictsHandler;

    public GetWorksiteConflicts(IWorksiteRepository worksiteRepository, IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        // The handler is built here rather than injected, so it works against the same repository
        // this use case reads from.
        conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }
    
    public async Task<WorksiteConflictsOutput> Execute(Guid worksiteId, int dataContainerId = 1)
    {
        Worksite worksite = await GetWorksiteById(worksiteId, dataContainerId);
        IReadOnlyCollection<ConflictedConstraint> conflicts = await conflictsHandler.GetForecastConflicts(worksite, dataContainerId);

        return WorksiteConflictOutputMapping.ToOutput(conflicts);
    }

    /// <summary>
    /// A null result from the repository becomes a NotFoundException naming the id, so Execute
    /// never hands a null worksite to the handler.
    /// </summary>
    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
        => await worksiteRepository.GetById(worksiteId, dataContainerId)
           ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
}
