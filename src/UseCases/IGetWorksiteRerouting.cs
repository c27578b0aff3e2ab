/*
 * Fetches one rerouting by worksite Guid and rerouting Guid as an output object.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksiteRerouting
{
    Task<GetWorksiteReroutingOutput> Execute(Guid worksiteId,
        Guid reroutingId, int dataContainerId = 1);
}
