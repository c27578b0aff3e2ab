/*
 * Updates one rerouting of a worksite from a rerouting input and returns no value.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IUpdateWorksiteRerouting
{
    Task Execute(
        Guid worksiteId,
        Guid reroutingId, 
        WorksiteReroutingInput input,
        int dataContainerId = 1
        );
}
