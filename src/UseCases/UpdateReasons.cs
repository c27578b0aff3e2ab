/*
 * Updates reasons. Inputs are deduplicated by Id, keeping the first of each with a warning for
 * repeats, then converted to domain objects and passed to the repository.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateReasons : IUpdateReasons, IUpdateReferentialData<ReasonModel, int>
{
    private readonly IReasonRepository reasonRepository;
    private readonly ILogger<UpdateReasons> logger;

    public UpdateReasons(IReasonRepository reasonRepository, ILogger<UpdateReasons> logger)
    {
        this.reasonRepository = reasonRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<ReasonModel> inputs)
    {
        // Filtering, warnings and conversion happen lazily as the repository enumerates the
        // sequence.
        await reasonRepository.Update(inputs.FilterDuplicates<ReasonModel, int>(logger).ToDomain());
    }
}
