/*
 * Synchronizes a collection of worksites for a named application and returns a result; the
 * conflict enum ranks conflicts from None through NonBlocking to Blocking.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public enum WorksiteConflictStatus
{
    None,
    NonBlocking,
    Blocking
}

public interface ISynchronizeWorksite
{
    Task<SynchronizationResult> Synchronize(string applicationName, IReadOnlyCollection<WorksiteToSynchronized> worksites);
}
