/*
 * Updates operators. Inputs are deduplicated by Id, keeping the first of each with a warning for
 * repeats, then converted to domain objects and passed to the repository.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateOperators : IUpdateOperators, IUpdateReferentialData<OperatorModel, int>
{
    private readonly IOperatorRepository operatorRepository;
    private readonly ILogger<UpdateOperators> logger;

    public UpdateOperators(IOperatorRepository operatorRepository, ILogger<UpdateOperators> logger)
    {
        this.operatorRepository = operatorRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<OperatorModel> inputs)
    {
        // Filtering, warnings and conversion happen lazily as the repository enumerates the
        // sequence.
        await operatorRepository.Update(inputs.FilterDuplicates<OperatorModel, int>(logger).ToDomain());
    }
}
