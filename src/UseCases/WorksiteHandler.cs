/*
 * Loads operators, reasons and statuses by id through their repositories and turns a null result
 * into NotFoundException whose message names the missing id, so callers get either a value or an
 * exception. Unlike WorksiteReferencesHandler, it caches nothing and queries the repository on
 * every call.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class WorksiteHandler
{
    private readonly IReasonRepository reasonRepository;
    private readonly IOperatorRepository operatorRepository;
    private readonly IStatusRepository statusRepository;

    public WorksiteHandler(
        IReasonRepository reasonRepository,
        IOperatorRepository operatorRepository,
        IStatusRepository statusRepository)
    {
        this.reasonRepository = reasonRepository;
        this.operatorRepository = operatorRepository;
        this.statusRepository = statusRepository;
    }

    public async Task<Domain.Operator> GetOperatorById(int operatorId)
    {
        // Example: a missing operator 7 throws with the message "Operator with id 7 not found".
        return await operatorRepository.GetById(operatorId) ?? throw new NotFoundException($"Operator with id {operatorId} not found");
    }

    public async Task<Domain.Reason> GetReasonById(int reasonId)
    {
        return await reasonRepository.GetById(reasonId) ?? throw new NotFoundException($"Reason with id {reasonId} not found");
    }

    public async Task<Domain.Status> GetStatusById(int statusId)
    {
        return await statusRepository.GetById(statusId) ?? throw new NotFoundException($"Status with id {statusId} not found");
    }
}
