/*
 * Lists the worksites between a start and end date as output items, in container 1 by default.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksites
{
    Task<IEnumerable<GetWorksitesOutput>> Execute(
        DateTime startDate,
        DateTime endDate,
        int dataContainerId = 1);
}
