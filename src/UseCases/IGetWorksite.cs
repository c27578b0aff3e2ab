/*
 * Fetches a single worksite by Guid as a WorksiteOutput, in container 1 by default.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;


public interface IGetWorksite
{
    Task<WorksiteOutput> Execute(Guid worksiteId, int dataContainerId = 1);
}
