/*
 * Fetches operators from the repository and maps them to OperatorModel objects.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetOperators : IGetOperators
{
    private readonly IOperatorRepository operatorRepository;

    public GetOperators(IOperatorRepository operatorRepository)
    {
        this.operatorRepository = operatorRepository;
    }

    public async Task<IEnumerable<OperatorModel>> Execute()
    {
        // ToModels is a lazy iterator; an operator with no Id comes out with Id 0.
        return (await operatorRepository.GetOperators()).ToModels();
    }
}
