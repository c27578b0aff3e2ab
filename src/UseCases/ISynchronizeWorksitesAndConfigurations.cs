/*
 * Same synchronization contract as ISynchronizeWorksite plus a start and end date; the severity
 * enum gives three log levels: Info, Warning and Error.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public enum SynchronizationLogSeverity { Info, Warning, Error }

public interface ISynchronizeWorksitesAndConfigurations
{
    Task<SynchronizationResult> Synchronize(string applicationName, DateTime startDate, DateTime endDate, IReadOnlyCollection<WorksiteToSynchronized> worksites);
}
