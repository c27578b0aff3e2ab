/*
 * Parameter objects for the worksite ports. SynchronizesContext groups one synchronization batch,
 * worksites to add, update and delete plus removed configuration ids, tagged with the user name.
 * WorksiteQueryCriteria holds the filters for querying worksites.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

/// <summary>
/// Properties are get-only and set once in the constructor; the collections are stored as passed,
/// with no copy.
/// </summary>
public class SynchronizesContext
{
    public string UserName { get; }
    public IReadOnlyCollection<Worksite> WorksitesToAdd { get; }
    public IReadOnlyCollection<Worksite> WorksitesToUpdate { get; }
    public IReadOnlyCollection<Worksite> WorksitesToDelete { get; }
    public IReadOnlyCollection<Guid> DeletedConfigurationIds { get; }

    public SynchronizesContext(string userName, 
        IReadOnlyCollection<Worksite> worksitesToAdd, 
        IReadOnlyCollection<Worksite> worksitesToUpdate, 
        IReadOnlyCollection<Worksite> worksitesToDelete, 
        IReadOnlyCollection<Guid> deletedConfigurationIds)
    {
        UserName = userName;
        WorksitesToAdd = worksitesToAdd;
        WorksitesToUpdate = worksitesToUpdate;
        WorksitesToDelete = worksitesToDelete;
        DeletedConfigurationIds = deletedConfigurationIds;
    }
}

/// <summary>
/// Mutable filter set; date bounds are nullable and each filter list is a settable reference.
/// </summary>
public class WorksiteQueryCriteria
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public List<SystemStatus> SystemStatus { get; set; }
    public List<string> WorksiteCustomFieldIds { get; set; }
    public List<string> ConfigurationCustomFieldIds { get; set; }
    public List<string> AssetTypes { get; set; }
    public List<Guid> AssetIds { get; set; }
}
