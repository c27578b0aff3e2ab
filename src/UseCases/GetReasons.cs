/*
 * Fetches reasons from the repository and maps them to ReasonModel objects.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetReasons : IGetReasons
{
    private readonly IReasonRepository reasonRepository;

    public GetReasons(IReasonRepository reasonRepository)
    {
        this.reasonRepository = reasonRepository;
    }

    public async Task<IEnumerable<ReasonModel>> Execute()
    {
        // ToModels is a lazy iterator; a reason with no Id comes out with Id 0.
        return (await reasonRepository.GetReasons()).ToModels();
    }
}
