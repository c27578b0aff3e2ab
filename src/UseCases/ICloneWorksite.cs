/*
 * Clones a worksite by id for a named user and returns its output.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface ICloneWorksite
{
    Task<WorksiteOutput> Execute(
        Guid worksiteId,
        string userName,
        int dataContainerId = 1);
}
