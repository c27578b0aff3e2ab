/*
 * Adds a rerouting to an existing worksite. The call checks the permission first, then loads the
 * worksite for the given data container and builds a domain rerouting from the input. The
 * rerouting is attached through the worksite, persisted by the repository, and announced on the
 * bus. The rerouting the repository returns is mapped to the output. The steps run in that order,
 * so an exception from the permission check, the load or AddRerouting stops the call before
 * anything is written or emitted.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class AddWorksiteRerouting : IAddWorksiteRerouting
{
    private readonly IWorksiteRepository worksiteRepository;    
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;
    public AddWorksiteRerouting(IWorksiteRepository worksiteRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
    }

    public async Task<AddWorksiteReroutingOutput> Execute(Guid worksiteId, WorksiteReroutingInput input, int dataContainerId = 1)
    {
        await authorizationChecker.AssertThatUserCanAddWorksiteRerouting();
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);
        var rerouting = CreateReroutingDomain(input);
        worksite.AddRerouting(rerouting);
        // The output is built from the rerouting the repository returns, not from the local one,
        // so any Id it assigns reaches the caller.
        var result = await worksiteRepository.AddWorksiteRerouting(worksite, dataContainerId);
        // The message carries the worksite id from the request and is sent only after the
        // repository call has completed without throwing.
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: worksiteId));
        return CreateOutput(result);
    }

    private static Rerouting CreateReroutingDomain(WorksiteReroutingInput input)
    {
        // Null destination sub-model or node become empty strings here, before the constructor
        // sees them. ModeId is cast straight to ReroutingMode, and a C# enum cast accepts any int.
        return new Rerouting(input.StartDate, input.EndDate, input.ReroutedSubModel, input.ReroutedNode, input.DestinationSubModel ?? string.Empty, input.DestinationNode ?? string.Empty, (ReroutingMode)input.ModeId, input.Value);
    }
    private static AddWorksiteReroutingOutput CreateOutput(Rerouting rerouting)
    {
        return new AddWorksiteReroutingOutput
        {
            Id = rerouting.Id ?? Guid.Empty,
            StartDate = rerouting.StartDate,
            EndDate = rerouting.EndDate,
            ReroutedSubModel = rerouting.ReroutedSubModel,
            ReroutedNode = rerouting.ReroutedNode,
            DestinationSubModel = rerouting.DestinationSubModel,
            DestinationNode = rerouting.DestinationNode,
            ModeId = (int)rerouting.Mode,
            Value = rerouting.Value,
        };
    }
    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        // A null result from the repository becomes a NotFoundException naming the requested id.
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }
}
public class AddWorksiteReroutingOutput
{
    public Guid? Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string ReroutedSubModel { get; set; }
    public string ReroutedNode { get; set; }
    public string DestinationSubModel { get; set; }
    public string DestinationNode { get; set; }
    public int ModeId { get; set; }
    public decimal Value { get; set; }
}
