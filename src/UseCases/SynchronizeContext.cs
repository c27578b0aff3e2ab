/*
 * Carry the inputs that one worksite synchronization step needs: the source application's name and
 * the incoming worksite. The update context also carries the stored worksite it will change.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class SynchronizeCreateContext
{
    public SynchronizeCreateContext(string applicationName, WorksiteToSynchronized newWorksite)
    {
        ApplicationName = applicationName;
        NewWorksite = newWorksite;
    }

    public string ApplicationName { get; }
    public WorksiteToSynchronized NewWorksite { get; }
    public Domain.Worksite Worksite { get; } = null!;
}

public class SynchronizeUpdateContext
{
    /// <summary>
    /// All three values come straight from the caller; nothing is validated or loaded here.
    /// </summary>
    public SynchronizeUpdateContext(string applicationName, WorksiteToSynchronized newWorksite, Domain.Worksite worksite)
    {
        ApplicationName = applicationName;
        NewWorksite = newWorksite;
        ExistingWorksite = worksite;
    }

    public string ApplicationName { get; }
    public WorksiteToSynchronized NewWorksite { get; }
    public Domain.Worksite ExistingWorksite { get; }
}
