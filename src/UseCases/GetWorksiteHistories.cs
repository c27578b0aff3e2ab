/*
 * Returns the change history of one worksite, with each record's field name translated through the
 * worksite resource localizer.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Shared.Services;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksiteHistories : IGetWorksiteHistories
{
    private readonly IWorksiteHistoryRepository worksiteHistoryRepository;
    private readonly IResourceLocalizer<WorksiteResource> localizer;

    public GetWorksiteHistories(IWorksiteHistoryRepository worksiteHistoryRepository, IResourceLocalizer<WorksiteResource> localizer)
    {
        this.worksiteHistoryRepository = worksiteHistoryRepository;
        this.localizer = localizer;
    }

    public async Task<IEnumerable<GetWorksiteHistoriesOutput>> Execute(Guid worksiteId, int dataContainerId = 1)
    {
        // Records are fetched here, but field names are localized only as the caller enumerates
        // the result, once per enumeration.
        return (await worksiteHistoryRepository.GetWorksiteHistories(worksiteId)).ToOutput(localizer);
    }
}
