/*
 * Adds a rerouting to a worksite from an input, in container 1 unless another is given.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IAddWorksiteRerouting
{
    Task<AddWorksiteReroutingOutput> Execute(Guid worksiteId, WorksiteReroutingInput input,
        int dataContainerId = 1);
}
