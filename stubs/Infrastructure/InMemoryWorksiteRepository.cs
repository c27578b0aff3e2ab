// Stand-in for the host's worksite repository: every member of IWorksiteRepository, working on the
// in-memory store.
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

/// <summary>
/// Saving gives new ids to the worksite, configurations and reroutings that have none. Period
/// queries keep what overlaps the period, bounds included.
/// </summary>
public class InMemoryWorksiteRepository : IWorksiteRepository
{
    private const int DefaultDataContainerId = 1;
    private const int TemplateDataContainerId = -1;
    private readonly InMemoryStore store;

    public InMemoryWorksiteRepository(InMemoryStore store)
    {
        this.store = store;
    }

    public Task<Worksite> Create(Worksite worksite, int dataContainerId = 1)
    {
        Save(worksite, dataContainerId);
        return GetById(worksite.Id!.Value, dataContainerId);
    }

    public Task<Worksite> GetById(Guid worksiteId, int dataContainerId = 1) =>
        Task.FromResult(Find(worksiteId, dataContainerId) is { } worksite ? Read(worksite) : null!);

    public Task Update(Worksite worksite, string userName, int dataContainerId = 1)
    {
        WriteHistory(worksite, userName, dataContainerId);
        Save(worksite, dataContainerId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns the configurations given an id by this save.
    /// </summary>
    public Task<IReadOnlyCollection<Configuration>> AddWorksiteConfigurations(Worksite worksite, int dataContainerId = 1, bool isTemplate = false, bool forceWorksiteToInactive = false)
    {
        ForceToInactive(worksite, forceWorksiteToInactive);
        var added = Save(worksite, isTemplate ? TemplateDataContainerId : dataContainerId).Configurations;
        return Task.FromResult<IReadOnlyCollection<Configuration>>(added.Select(InMemoryStore.Copy).ToList());
    }

    public Task<Rerouting> AddWorksiteRerouting(Worksite worksite, int dataContainerId = 1)
    {
        return Task.FromResult(Save(worksite, dataContainerId).Reroutings.First());
    }

    public Task UpdateWorksiteConfiguration(Worksite worksite, Guid configurationId, int dataContainerId = 1, bool isTemplate = false, bool forceWorksiteToInactive = false)
    {
        ForceToInactive(worksite, forceWorksiteToInactive);
        Save(worksite, isTemplate ? TemplateDataContainerId : dataContainerId);
        return Task.CompletedTask;
    }

    public Task UpdateWorksiteRerouting(Worksite worksite, Guid reroutingId, int dataContainerId = 1) => SaveAsync(worksite, dataContainerId);

    public Task DeleteWorksiteConfigurations(Worksite worksite, int dataContainerId = 1) => SaveAsync(worksite, dataContainerId);

    public Task DeleteWorksiteReroutings(Worksite worksite, int dataContainerId = 1) => SaveAsync(worksite, dataContainerId);

    public Task Delete(Worksite worksite, int dataContainerId = 1)
    {
        store.WorksitesOf(dataContainerId).RemoveAll(w => w.Id == worksite.Id);
        return Task.CompletedTask;
    }

    public Task<IEnumerable<Worksite>> GetWorksites(DateTime startDate, DateTime endDate, int dataContainerId = 1) =>
        Query(dataContainerId, w => Overlaps(w.StartDate, w.EndDate, startDate, endDate));

    public Task<IEnumerable<Worksite>> GetWorksitesWithCustomFields(DateTime startDate, DateTime endDate, List<SystemStatus>? systemStatus = null, int dataContainerId = 1) =>
        Query(dataContainerId, w => Overlaps(w.StartDate, w.EndDate, startDate, endDate) && (systemStatus == null || systemStatus.Contains(w.Status!.SystemStatusId)));

    /// <summary>
    /// Each criterion that is set narrows the result: the period and system statuses select the
    /// worksites, the asset ids and asset type codes select the configurations (and the worksites
    /// that have one), the custom field ids select the custom fields returned.
    /// </summary>
    public async Task<IEnumerable<Worksite>> GetWorksitesWithCustomFields(WorksiteQueryCriteria criteria, int dataContainerId = 1)
    {
        Func<Configuration, bool> configurationFilter = c =>
            (criteria.AssetIds == null || criteria.AssetIds.Contains(c.Asset!.Id!.Value))
            && (criteria.AssetTypes == null || criteria.AssetTypes.Contains(c.Asset!.AssetType?.AssetCode!));
        var worksites = await Query(dataContainerId, w =>
            Overlaps(w.StartDate, w.EndDate, criteria.StartDate ?? DateTime.MinValue, criteria.EndDate ?? DateTime.MaxValue)
            && (criteria.SystemStatus == null || criteria.SystemStatus.Contains(w.Status!.SystemStatusId))
            && (criteria.AssetIds == null && criteria.AssetTypes == null || w.Configurations.Any(configurationFilter)), configurationFilter);
        foreach (var worksite in worksites)
        {
            worksite.CustomFields.RemoveAll(f => criteria.WorksiteCustomFieldIds != null && !criteria.WorksiteCustomFieldIds.Contains(f.CustomFieldSetting.Id));
            foreach (var configuration in worksite.Configurations)
            {
                configuration.CustomFields.RemoveAll(f => criteria.ConfigurationCustomFieldIds != null && !criteria.ConfigurationCustomFieldIds.Contains(f.CustomFieldSetting.Id));
            }
        }

        return worksites;
    }

    public Task<IEnumerable<Worksite>> GetApplicationWorksites(string applicationName) =>
        Query(DefaultDataContainerId, w => w.ExternApplication == applicationName);

    public Task<IEnumerable<Worksite>> GetApplicationWorksites(string applicationName, DateTime startDate, DateTime endDate) =>
        Query(DefaultDataContainerId, w => w.ExternApplication == applicationName && Overlaps(w.StartDate, w.EndDate, startDate, endDate));

    /// <summary>
    /// Replaces the new container's worksites by those of the source that overlap the period, and
    /// its assets by the source's.
    /// </summary>
    public Task CreateDataContainer(int sourceDataContainerId, int newDataContainerId, DateTime? minDate, DateTime? maxDate)
    {
        store.Worksites[newDataContainerId] = store.WorksitesOf(sourceDataContainerId)
            .Where(w => Overlaps(w.StartDate, w.EndDate, minDate ?? DateTime.MinValue, maxDate ?? DateTime.MaxValue))
            .Select(w => InMemoryStore.Copy(w))
            .ToList();
        store.Assets[newDataContainerId] = store.AssetsOf(sourceDataContainerId).ToList();
        return Task.CompletedTask;
    }

    public Task DeleteDataContainer(int dataContainerId)
    {
        store.Worksites.Remove(dataContainerId);
        store.Assets.Remove(dataContainerId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Copies the worksite into the template container, its configurations spanning all time.
    /// </summary>
    public Task<Worksite> CreateWorksiteTemplate(Guid worksiteId, string userName, int dataContainerId = 1)
    {
        if (Find(worksiteId, dataContainerId) is not { } source)
        {
            return Task.FromResult<Worksite>(null!);
        }

        var template = new Worksite(source.Name, source.StartDate, source.EndDate, userName, ThreadContext.UtcNow, source.Status!);
        foreach (var configuration in source.Configurations)
        {
            template.AddConfiguration(new Configuration(DateTimeHelper.UtcMinValue, DateTimeHelper.UtcMaxValue, configuration.Asset!, configuration.Label, configuration.Constraint!)
            {
                Value = configuration.Value,
                Unit = configuration.Unit,
                CustomFields = configuration.CustomFields.ToList()
            }, isTemplate: true);
        }

        return Create(template, TemplateDataContainerId);
    }

    public Task<IEnumerable<Worksite>> GetWorksiteTemplates() => Query(TemplateDataContainerId, _ => true);

    /// <summary>
    /// One registered constraint per configuration overlapping the period.
    /// </summary>
    public Task<List<RegisteredConstraint>> GetRegisteredConstraints(DateTime startDate, DateTime endDate, int dataContainerId = 1) =>
        Task.FromResult(store.WorksitesOf(dataContainerId)
            .SelectMany(w => w.Configurations
                .Where(c => Overlaps(c.StartDate, c.EndDate, startDate, endDate))
                .Select(c => new RegisteredConstraint
                {
                    WorksiteId = w.Id!.Value,
                    WorksiteName = w.Name,
                    WorksiteCode = w.Code ?? string.Empty,
                    WorksiteStartDate = w.StartDate,
                    WorksiteEndDate = w.EndDate,
                    WorksiteIsActive = w.IsActive,
                    ConfigurationId = c.Id!.Value,
                    ConfigurationLabel = c.Label,
                    ConfigurationStartDate = c.StartDate,
                    ConfigurationEndDate = c.EndDate,
                    AssetId = c.Asset!.Id!.Value,
                    ConstraintId = c.Constraint!.Id ?? 0,
                    ConstraintLabel = c.Constraint.Label,
                    ConstraintConflictGroupID = c.Constraint.ConstraintConflictGroupID,
                    ConstraintValue = c.Value
                }))
            .ToList());

    public Task SynchronizeWorksitesAndConfigurations(SynchronizesContext context)
    {
        foreach (var worksite in context.WorksitesToAdd)
        {
            Save(worksite, DefaultDataContainerId);
        }

        foreach (var worksite in context.WorksitesToUpdate)
        {
            WriteHistory(worksite, context.UserName, DefaultDataContainerId);
            Save(worksite, DefaultDataContainerId);
        }

        foreach (var worksite in context.WorksitesToDelete)
        {
            Delete(worksite, DefaultDataContainerId);
        }

        return Task.CompletedTask;
    }

    public Task InactiveWorksitesByExternIds(List<string> inactiveWorksitesIds)
    {
        foreach (var worksite in store.WorksitesOf(DefaultDataContainerId).Where(w => inactiveWorksitesIds.Contains(w.ExternId!)))
        {
            worksite.IsActive = false;
        }

        return Task.CompletedTask;
    }

    private static void ForceToInactive(Worksite worksite, bool forceWorksiteToInactive)
    {
        if (forceWorksiteToInactive)
        {
            worksite.IsActive = false;
        }
    }

    private static bool Overlaps(DateTime start, DateTime end, DateTime periodStart, DateTime periodEnd) => start <= periodEnd && end >= periodStart;

    private Worksite? Find(Guid worksiteId, int dataContainerId) => store.WorksitesOf(dataContainerId).FirstOrDefault(w => w.Id == worksiteId);

    private Task<IEnumerable<Worksite>> Query(int dataContainerId, Func<Worksite, bool> filter, Func<Configuration, bool>? configurationFilter = null) =>
        Task.FromResult<IEnumerable<Worksite>>(store.WorksitesOf(dataContainerId).Where(filter).Select(w => Read(w, configurationFilter)).ToList());

    /// <summary>
    /// A copy of the stored worksite with its histories.
    /// </summary>
    private Worksite Read(Worksite stored, Func<Configuration, bool>? configurationFilter = null)
    {
        var worksite = InMemoryStore.Copy(stored, configurationFilter);
        worksite.Histories = store.Histories.Where(h => h.WorksiteId == stored.Id).Select(h => h.History).ToList();
        return worksite;
    }

    private Task SaveAsync(Worksite worksite, int dataContainerId)
    {
        Save(worksite, dataContainerId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Gives ids to what has none, then stores a copy in place of the stored worksite. Returns
    /// the configurations and reroutings given an id.
    /// </summary>
    private (List<Configuration> Configurations, List<Rerouting> Reroutings) Save(Worksite worksite, int dataContainerId)
    {
        if (worksite.Id is null || worksite.Id == Guid.Empty)
        {
            worksite.Id = Guid.NewGuid();
        }

        var configurations = worksite.Configurations.Where(c => c.Id is null || c.Id == Guid.Empty).ToList();
        configurations.ForEach(c => c.Id = Guid.NewGuid());
        var reroutings = worksite.Reroutings.Where(r => r.Id is null || r.Id == Guid.Empty).ToList();
        reroutings.ForEach(r => r.Id = Guid.NewGuid());

        var worksites = store.WorksitesOf(dataContainerId);
        var index = worksites.FindIndex(w => w.Id == worksite.Id);
        if (index >= 0)
        {
            worksites[index] = InMemoryStore.Copy(worksite);
        }
        else
        {
            worksites.Add(InMemoryStore.Copy(worksite));
        }

        return (configurations, reroutings);
    }

    /// <summary>
    /// One history entry per field whose text changes, the status by its label.
    /// </summary>
    private void WriteHistory(Worksite worksite, string userName, int dataContainerId)
    {
        if (Find(worksite.Id!.Value, dataContainerId) is not { } stored)
        {
            return;
        }

        var modificationDate = ThreadContext.UtcNow;
        void Record(string fieldName, string? oldValue, string? newValue)
        {
            if (oldValue != newValue)
            {
                store.Histories.Add((stored.Id!.Value, new WorksiteHistory
                {
                    Id = store.Histories.Count + 1,
                    FieldName = fieldName,
                    User = userName,
                    OldValue = oldValue,
                    NewValue = newValue,
                    ModificationDate = modificationDate
                }));
            }
        }

        Record(nameof(Worksite.Name), stored.Name, worksite.Name);
        Record(nameof(Worksite.Code), stored.Code, worksite.Code);
        Record(nameof(Worksite.Description), stored.Description, worksite.Description);
        Record(nameof(Worksite.Operator), stored.Operator?.Label, worksite.Operator?.Label);
        Record(nameof(Worksite.Reason), stored.Reason?.Label, worksite.Reason?.Label);
        Record(nameof(Worksite.CustomReason), stored.CustomReason, worksite.CustomReason);
        Record(nameof(Worksite.StartDate), stored.StartDate.ToUtcIsoString(), worksite.StartDate.ToUtcIsoString());
        Record(nameof(Worksite.EndDate), stored.EndDate.ToUtcIsoString(), worksite.EndDate.ToUtcIsoString());
        Record(nameof(Worksite.Status), stored.Status?.Label, worksite.Status?.Label);
        Record(nameof(Worksite.IsActive), stored.IsActive.ToString(), worksite.IsActive.ToString());
    }
}
