/*
 * Main worksite persistence port for worksites and their configurations and reroutings, date-range
 * queries, templates, data container copies and external synchronization. Most methods take a
 * dataContainerId that defaults to 1, so every caller that omits it targets container 1.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

public interface IWorksiteRepository
{
    Task<Worksite> Create(Worksite worksite, int dataContainerId = 1);
    Task<Worksite> GetById(Guid worksiteId, int dataContainerId = 1);
    Task Update(Worksite worksite, string userName, int dataContainerId = 1);
    /// <summary>
    /// Takes the whole worksite and returns the resulting configurations as a read-only collection;
    /// isTemplate and forceWorksiteToInactive default to false.
    /// </summary>
    Task<IReadOnlyCollection<Configuration>> AddWorksiteConfigurations(Worksite worksite, int dataContainerId = 1, bool isTemplate = false, bool forceWorksiteToInactive = false);
    Task<Rerouting> AddWorksiteRerouting(Worksite worksite, int dataContainerId = 1);
    /// <summary>
    /// Names the configuration by configurationId next to the worksite and takes the same two
    /// optional flags as AddWorksiteConfigurations.
    /// </summary>
    Task UpdateWorksiteConfiguration(Worksite worksite,
        Guid configurationId,
        int dataContainerId = 1,
        bool isTemplate = false,
        bool forceWorksiteToInactive = false
        );
    Task UpdateWorksiteRerouting(Worksite worksite,
     Guid reroutingId,
     int dataContainerId = 1);

    Task DeleteWorksiteConfigurations(Worksite worksite, int dataContainerId = 1);

    Task DeleteWorksiteReroutings(Worksite worksite,
     int dataContainerId = 1);

    Task Delete(Worksite worksite, int dataContainerId = 1);
    Task<IEnumerable<Worksite>> GetWorksites(DateTime startDate, DateTime endDate, int dataContainerId = 1);
    /// <summary>
    /// Overloaded with the next method: this one takes dates and a status list that defaults to
    /// null, the other takes a WorksiteQueryCriteria.
    /// </summary>
    Task<IEnumerable<Worksite>> GetWorksitesWithCustomFields(DateTime startDate, DateTime endDate, List<SystemStatus>? systemStatus = null, int dataContainerId = 1);
    Task<IEnumerable<Worksite>> GetWorksitesWithCustomFields(WorksiteQueryCriteria criteria, int dataContainerId = 1);

    Task<IEnumerable<Worksite>> GetApplicationWorksites(string applicationName);
    /// <summary>
    /// Takes a source and a target container id plus two nullable date bounds, with no default
    /// container.
    /// </summary>
    Task CreateDataContainer(int sourceDataContainerId, int newDataContainerId, DateTime? minDate, DateTime? maxDate);
    Task DeleteDataContainer(int dataContainerId);
    Task<Worksite> CreateWorksiteTemplate(Guid worksiteId, string userName, int dataContainerId = 1);
    Task<IEnumerable<Worksite>> GetWorksiteTemplates();
    Task<List<RegisteredConstraint>> GetRegisteredConstraints(DateTime startDate, DateTime endDate, int dataContainerId = 1);
    /// <summary>
    /// Overload of the application query that also takes a start and end date.
    /// </summary>
    Task<IEnumerable<Worksite>> GetApplicationWorksites(string applicationName, DateTime startDate, DateTime endDate);
    Task SynchronizeWorksitesAndConfigurations(SynchronizesContext context);
    Task InactiveWorksitesByExternIds(List<string> inactiveWorksitesIds);
}
