/*
 * Like the date-range listing, but it returns extended items and also takes a nullable sequence of
 * SystemStatus values; dataContainerId defaults to 1.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksitesExtended
{
    Task<IEnumerable<GetWorksitesExtendedOutput>> Execute(
        DateTime startDate,
        DateTime endDate,
        IEnumerable<SystemStatus>? status,
        int dataContainerId = 1);
}
