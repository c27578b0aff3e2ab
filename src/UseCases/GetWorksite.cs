/*
 * Fetches one worksite by id from the repository within a data container and maps it to a
 * WorksiteOutput. It raises NotFoundException when the repository returns null.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksite : IGetWorksite
{
    private readonly IWorksiteRepository worksiteRepository;

    public GetWorksite(IWorksiteRepository worksiteRepository)
    {
        this.worksiteRepository = worksiteRepository;
    }

    /// <summary>
    /// dataContainerId is 1 when the caller omits it.
    /// </summary>
    public async Task<WorksiteOutput> Execute(Guid worksiteId, int dataContainerId = 1)
    {
        var worksite = await worksiteRepository.GetById(worksiteId, dataContainerId);
        if (worksite is null)
        {
            throw new NotFoundException();
        }

        return worksite.ToOutput();
    }
}
