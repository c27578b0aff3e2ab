/*
 * Creates a new worksite from a CreateWorksiteInput. After a permission check, a WorksiteHandler
 * built on the reason, operator and status repositories resolves the status. It also resolves the
 * reason and the operator, but only when their ids are given. A status whose system status is not
 * Provisional needs a second permission. CreateDomain then builds the domain worksite, with the
 * caller as creator and the current UTC time. The repository stores it, and a bus message names
 * the stored worksite's id.
 */
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class CreateWorksite : ICreateWorksite
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IReasonRepository reasonRepository;
    private readonly IOperatorRepository operatorRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;
    private readonly IStatusRepository statusRepository;

    public CreateWorksite(IWorksiteRepository worksiteRepository, IReasonRepository reasonRepository, IStatusRepository statusRepository, IOperatorRepository operatorRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.reasonRepository = reasonRepository;
        this.operatorRepository = operatorRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
        this.statusRepository = statusRepository;
    }

    public async Task<WorksiteOutput> Execute(CreateWorksiteInput createWorksiteInput, string userName, int dataContainerId = 1)
    {
        await authorizationChecker.AssertThatUserCanCreateWorksite();
        // The handler is built on each call from the injected repositories rather than injected
        // itself.
        WorksiteHandler worksiteHandler = new WorksiteHandler(reasonRepository, operatorRepository, statusRepository);
        var status = await worksiteHandler.GetStatusById(createWorksiteInput.StatusId);
        // A null ReasonId skips the lookup and leaves the reason null; the operator on the next
        // line follows the same rule.
        var reason = createWorksiteInput.ReasonId is not null ? await worksiteHandler.GetReasonById(createWorksiteInput.ReasonId.Value) : null;
        var @operator = createWorksiteInput.OperatorId is not null ? await worksiteHandler.GetOperatorById(createWorksiteInput.OperatorId.Value) : null;

        // Picking any status other than the default Provisional requires an extra permission,
        // checked after the status lookup and before anything is created.
        if (status.SystemStatusId != SystemStatus.Provisional)
        {
            await authorizationChecker.AssertThatUserCanSelectOtherStatusThanDefault();
        }
        var domainWorksite = CreateDomain(createWorksiteInput, userName, status, reason, @operator);
        var result = await worksiteRepository.Create(domainWorksite, dataContainerId);
        // The id comes from the stored result. Nullable Value throws InvalidOperationException if
        // Create returns it without an Id.
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: result.Id!.Value));
        return result.ToOutput();
    }
    private static Worksite CreateDomain(CreateWorksiteInput createWorksiteInput, string userName, Status status, Reason? reason, Operator? @operator)
    {
        // Name, dates and status are passed to the constructor as given; no date check is made in
        // this method.
        var worksite = new Worksite(createWorksiteInput.Name, createWorksiteInput.StartDate, createWorksiteInput.EndDate, userName, ThreadContext.UtcNow, status)
        {
            Code = createWorksiteInput.Code,
            Description = createWorksiteInput.Description,
            Operator = @operator,
            IsActive = createWorksiteInput.IsActive,
        };
        // The resolved reason, which may be null, and the free-text CustomReason are set together
        // through SetReason.
        worksite.SetReason(reason, createWorksiteInput.CustomReason);
        return worksite;
    }
}
/// <summary>
/// Request shape for CreateWorksite. The nullable OperatorId and ReasonId are optional and only
/// looked up when present, while StatusId is always resolved.
/// </summary>
public class CreateWorksiteInput
{
    public string Name { get; set; }
    public string? Code { get; set; }
    public int? OperatorId { get; set; }
    public int? ReasonId { get; set; }
    public string? CustomReason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int StatusId { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}
