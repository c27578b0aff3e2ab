/*
 * Resolves the references a worksite needs (operators, reasons, statuses, assets, units,
 * constraints and custom field settings) through their repositories, remembering each answer for
 * the lifetime of the instance. Repeated lookups of the same id reach the repository once. Both
 * custom field setting tables load on first request as dictionaries keyed by setting id. Null
 * results are cached too and returned rather than raised, leaving the decision to the caller. The
 * caches are plain dictionaries with no locking, so calls on one instance should be awaited one at
 * a time.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Status = Lordetro.Aquadvanced.Worksites.Domain.Status;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public sealed class WorksiteReferencesHandler
{
    /// <summary>
    /// Values may be null: a repository miss is stored so the same id is not queried again.
    /// </summary>
    private readonly Dictionary<int, Domain.Operator> operatorsCache = new();
    private readonly Dictionary<int, Reason> reasonCache = new();
    private readonly Dictionary<int, Status> statusCache = new();
    /// <summary>
    /// Keyed by asset id alone, without the data container.
    /// </summary>
    private readonly Dictionary<Guid, Domain.Asset> assetCache = new();
    private readonly Dictionary<int, Domain.Unit> unitCache = new();
    private readonly Dictionary<int, Constraint> constraintCache = new();
    /// <summary>
    /// Repositories are reached only on cache misses.
    /// </summary>
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly IReasonRepository reasonRepository;
    private readonly IOperatorRepository operatorRepository;
    private readonly IStatusRepository statusRepository;
    private readonly IAssetRepository assetRepository;
    private readonly IUnitRepository unitRepository;
    private readonly IConstraintRepository constraintRepository;

    /// <summary>
    /// Null until first loaded; once set, this class never reloads it.
    /// </summary>
    private Dictionary<string, CustomFieldSetting>? worksiteCustomFieldSettingsCache;
    private Dictionary<string, CustomFieldSetting>? configurationCustomFieldSettingsCache;

    public WorksiteReferencesHandler(
        IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
        IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
        IReasonRepository reasonRepository,
        IOperatorRepository operatorRepository,
        IStatusRepository statusRepository,
        IAssetRepository assetRepository,
        IUnitRepository unitRepository,
        IConstraintRepository constraintRepository)
    {
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.reasonRepository = reasonRepository;
        this.operatorRepository = operatorRepository;
        this.statusRepository = statusRepository;
        this.assetRepository = assetRepository;
        this.unitRepository = unitRepository;
        this.constraintRepository = constraintRepository;
    }

    public async Task<Domain.Operator?> GetOperatorById(int operatorId)
    {
        if (!operatorsCache.TryGetValue(operatorId, out var @operator))
        {
            // On a miss, the awaited repository result, null included, is stored before returning,
            // so a second call with the same id skips the repository.
            operatorsCache[operatorId] = @operator = await operatorRepository.GetById(operatorId);
        }

        return @operator;
    }

    public async Task<Reason?> GetReasonById(int reasonId)
    {
        if (!reasonCache.TryGetValue(reasonId, out var reason))
        {
            reasonCache[reasonId] = reason = await reasonRepository.GetById(reasonId);
        }

        return reason;
    }

    public async Task<Status?> GetStatusById(int statusId)
    {
        if (!statusCache.TryGetValue(statusId, out var status))
        {
            statusCache[statusId] = status = await statusRepository.GetById(statusId);
        }

        return status;
    }

    /// <summary>
    /// The first call for an asset id decides what is cached, so a later call with another
    /// dataContainerId gets that same result.
    /// </summary>
    public async Task<Domain.Asset?> GetAssetById(Guid assetId, int dataContainerId)
    {
        if (!assetCache.TryGetValue(assetId, out var asset))
        {
            assetCache[assetId] = asset = await assetRepository.GetById(assetId, dataContainerId);
        }

        return asset;
    }

    public async Task<Domain.Unit?> GetUnitById(int unitId)
    {
        if (!unitCache.TryGetValue(unitId, out var unit))
        {
            unitCache[unitId] = unit = await unitRepository.GetById(unitId);
        }

        return unit;
    }

    public async Task<Constraint?> GetConstraintById(int constraintId)
    {
        if (!constraintCache.TryGetValue(constraintId, out var constraint))
        {
            constraintCache[constraintId] = constraint = await constraintRepository.GetById(constraintId);
        }

        return constraint;
    }

    /// <summary>
    /// Shares constraintCache with GetConstraintById, so either method reuses what the other
    /// loaded.
    /// </summary>
    public async Task<Constraint?> GetById(int constraintId)
    {
        if (!constraintCache.TryGetValue(constraintId, out var constraint))
        {
            constraintCache[constraintId] = constraint = await constraintRepository.GetById(constraintId);
        }

        return constraint;
    }

    public async Task<Dictionary<string, CustomFieldSetting>> GetWorksiteCustomFieldSettings()
    {
        // An empty repository result still caches an empty dictionary, so it is not fetched again.
        if (worksiteCustomFieldSettingsCache is not null) return worksiteCustomFieldSettingsCache;

        var worksiteCustomFieldSettings = await worksiteCustomFieldSettingRepository.Get();
        // ToDictionary throws ArgumentException if two settings share an Id.
        worksiteCustomFieldSettingsCache = worksiteCustomFieldSettings.ToDictionary(f => f.Id);
        return worksiteCustomFieldSettingsCache;
    }

    public async Task<Dictionary<string, CustomFieldSetting>> GetConfigurationCustomFieldSettings()
    {
        if (configurationCustomFieldSettingsCache is not null) return configurationCustomFieldSettingsCache;

        var configurationCustomFieldSettings = await configurationCustomFieldSettingRepository.Get();
        // Same rule as for worksite settings: duplicate ids throw, and the first successful load
        // is kept.
        configurationCustomFieldSettingsCache = configurationCustomFieldSettings.ToDictionary(f => f.Id);
        return configurationCustomFieldSettingsCache;
    }
}

/// <summary>
/// The worksite-level counterpart of WorksiteConfigurationUnknownField: the custom fields reported
/// for a worksite itself, tagged with the Worksite category.
/// </summary>
public class WorksiteUnknownField : BaseUnknownField
{
    public List<CustomFieldInput> UnknownFields { get; init; } = [];
    public override CustomFieldCategory Category => CustomFieldCategory.Worksite;
}
