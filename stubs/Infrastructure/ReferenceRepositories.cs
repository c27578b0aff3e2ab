// Stand-ins for the host's reference-data repositories: each keeps, in the in-memory store, the
// set that its Update gives it.
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

public class InMemoryAssetRepository(InMemoryStore store) : IAssetRepository
{
    public Task<IEnumerable<Asset>> GetSelectableAssets(int dataContainerId = 1) =>
        Task.FromResult<IEnumerable<Asset>>(store.AssetsOf(dataContainerId).Where(a => a.IsSelectable).ToList());

    public Task<Asset> GetById(Guid assetId, int dataContainerId = 1) =>
        Task.FromResult(store.AssetsOf(dataContainerId).FirstOrDefault(a => a.Id == assetId)!);

    public Task Update(IEnumerable<Asset> assets, int dataContainerId = 1)
    {
        store.Assets[dataContainerId] = assets.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryAssetTypeRepository(InMemoryStore store) : IAssetTypeRepository
{
    /// <summary>
    /// The asset types of the selectable assets of the default data container.
    /// </summary>
    public Task<IEnumerable<AssetType>> GetAssetTypesLinkedToSelectableAssets() =>
        Task.FromResult<IEnumerable<AssetType>>(store.AssetTypes
            .Where(t => store.AssetsOf(1).Any(a => a.IsSelectable && a.AssetType?.Id == t.Id))
            .ToList());

    public Task<IEnumerable<AssetType>> GetAssetTypes() => Task.FromResult<IEnumerable<AssetType>>(store.AssetTypes.ToList());

    public Task Update(IEnumerable<AssetType> assetTypes)
    {
        store.AssetTypes = assetTypes.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryConstraintRepository(InMemoryStore store) : IConstraintRepository
{
    public Task<IEnumerable<Constraint>> GetConstraintsByAssetTypeId(int assetTypeId) =>
        Task.FromResult<IEnumerable<Constraint>>(store.Constraints.Where(c => c.AssetType.Id == assetTypeId).ToList());

    public Task<Constraint> GetById(int? constraintId) =>
        Task.FromResult(store.Constraints.FirstOrDefault(c => constraintId != null && c.Id == constraintId)!);

    public Task Update(IEnumerable<Constraint> constraints)
    {
        store.Constraints = constraints.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryOperatorRepository(InMemoryStore store) : IOperatorRepository
{
    public Task<IEnumerable<Operator>> GetOperators() => Task.FromResult<IEnumerable<Operator>>(store.Operators.ToList());

    public Task<Operator> GetById(int operatorId) => Task.FromResult(store.Operators.FirstOrDefault(o => o.Id == operatorId)!);

    public Task Update(IEnumerable<Operator> operators)
    {
        store.Operators = operators.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryReasonRepository(InMemoryStore store) : IReasonRepository
{
    public Task<IEnumerable<Reason>> GetReasons() => Task.FromResult<IEnumerable<Reason>>(store.Reasons.ToList());

    public Task<Reason> GetById(int reasonId) => Task.FromResult(store.Reasons.FirstOrDefault(r => r.Id == reasonId)!);

    public Task Update(IEnumerable<Reason> reasons)
    {
        store.Reasons = reasons.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryStatusRepository(InMemoryStore store) : IStatusRepository
{
    public Task<IEnumerable<Status>> GetStatus() => Task.FromResult<IEnumerable<Status>>(store.Statuses.ToList());

    public Task<Status> GetById(int statusId) => Task.FromResult(store.Statuses.FirstOrDefault(s => s.Id == statusId)!);

    public Task Update(IEnumerable<Status> status)
    {
        store.Statuses = status.ToList();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The first Provisional status.
    /// </summary>
    public Task<Status> GetInitialStatus() =>
        Task.FromResult(store.Statuses.FirstOrDefault(s => s.SystemStatusId == SystemStatus.Provisional)!);
}

public class InMemoryUnitRepository(InMemoryStore store) : IUnitRepository
{
    public Task<IEnumerable<Unit>> GetUnits() => Task.FromResult<IEnumerable<Unit>>(store.Units.ToList());

    public Task<Unit> GetById(int? unitId) => Task.FromResult(store.Units.FirstOrDefault(u => unitId != null && u.Id == unitId)!);

    public Task Update(IEnumerable<Unit> units)
    {
        store.Units = units.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryWorksiteCustomFieldSettingRepository(InMemoryStore store) : IWorksiteCustomFieldSettingRepository
{
    public Task<IEnumerable<CustomFieldSetting>> Get() => Task.FromResult<IEnumerable<CustomFieldSetting>>(store.WorksiteCustomFieldSettings.ToList());

    public Task Update(IEnumerable<CustomFieldSetting> worksiteCustomFieldsSettings)
    {
        store.WorksiteCustomFieldSettings = worksiteCustomFieldsSettings.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryConfigurationCustomFieldSettingRepository(InMemoryStore store) : IConfigurationCustomFieldSettingRepository
{
    public Task<IEnumerable<CustomFieldSetting>> Get() => Task.FromResult<IEnumerable<CustomFieldSetting>>(store.ConfigurationCustomFieldSettings.ToList());

    public Task Update(IEnumerable<CustomFieldSetting> configurationsCustomFields)
    {
        store.ConfigurationCustomFieldSettings = configurationsCustomFields.ToList();
        return Task.CompletedTask;
    }
}

public class InMemoryWorksiteHistoryRepository(InMemoryStore store) : IWorksiteHistoryRepository
{
    public Task<IEnumerable<WorksiteHistory>> GetWorksiteHistories(Guid worksiteId) =>
        Task.FromResult<IEnumerable<WorksiteHistory>>(store.Histories.Where(h => h.WorksiteId == worksiteId).Select(h => h.History).ToList());
}
