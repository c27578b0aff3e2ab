/*
 * Builds one export output object for the worksites between two dates.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksitesForExport
{
    Task<GetWorksitesForExportOutput> Execute(DateTime startDate, DateTime endDate, int dataContainerId = 1);
}
