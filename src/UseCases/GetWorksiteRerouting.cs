/*
 * Reads one rerouting of a worksite. The worksite is loaded for the data container, and the
 * rerouting is found by id among its reroutings and mapped to a GetWorksiteReroutingOutput. A
 * missing worksite or rerouting each raises NotFoundException with the id that was asked for. No
 * permission check is made in this read path.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksiteRerouting : IGetWorksiteRerouting
{
    private readonly IWorksiteRepository worksiteRepository;

    public GetWorksiteRerouting(IWorksiteRepository worksiteRepository)
    {
        this.worksiteRepository = worksiteRepository;
    }

    public async Task<GetWorksiteReroutingOutput> Execute(Guid worksiteId, Guid reroutingId, int dataContainerId = 1)
    {
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);
        var rerouting = FindReroutingInWorksite(worksite, reroutingId);

        return CreateOutput(rerouting);
    }

    private static Rerouting FindReroutingInWorksite(Worksite worksite, Guid reroutingId)
    {
        // When several reroutings share the id, the first in the worksite's list is returned.
        return worksite.Reroutings.FirstOrDefault(c => c.Id == reroutingId) ?? throw new NotFoundException($"Rerouting with id {reroutingId} not found");
    }

    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }

    private GetWorksiteReroutingOutput CreateOutput(Rerouting rerouting)
    {
        return new GetWorksiteReroutingOutput
        {
            Id = rerouting.Id!.Value,
            StartDate = rerouting.StartDate,
            EndDate = rerouting.EndDate,
            ReroutedSubModel = rerouting.ReroutedSubModel,
            ReroutedNode = rerouting.ReroutedNode,
            DestinationSubModel = rerouting.DestinationSubModel,
            DestinationNode = rerouting.DestinationNode,
            ModeId = (int)rerouting.Mode,
            Value = rerouting.Value
        };
    }
}
/// <summary>
/// Unlike AddWorksiteReroutingOutput, Id here is a non-nullable Guid, since a found rerouting
/// always has one.
/// </summary>
public class GetWorksiteReroutingOutput
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string ReroutedSubModel { get; set; }
    public string ReroutedNode { get; set; }
    public string DestinationSubModel { get; set; }
    public string DestinationNode { get; set; }
    public int ModeId { get; set; }
    public decimal Value { get; set; }
}
