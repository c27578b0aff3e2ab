// Stand-in for the host's database: the data of every data container, held in memory.
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

/// <summary>
/// The stored data. Worksites are kept per data container (1 is the default, -1 holds the
/// templates) and are copied on the way in and out, so a change reaches the store only through the
/// repository call that saves it.
/// </summary>
public class InMemoryStore
{
    public Dictionary<int, List<Worksite>> Worksites { get; private set; } = new();
    public Dictionary<int, List<Asset>> Assets { get; private set; } = new();
    public List<(Guid WorksiteId, WorksiteHistory History)> Histories { get; private set; } = new();
    public List<Status> Statuses { get; set; } = new();
    public List<Operator> Operators { get; set; } = new();
    public List<Reason> Reasons { get; set; } = new();
    public List<Unit> Units { get; set; } = new();
    public List<AssetType> AssetTypes { get; set; } = new();
    public List<Constraint> Constraints { get; set; } = new();
    public List<CustomFieldSetting> WorksiteCustomFieldSettings { get; set; } = new();
    public List<CustomFieldSetting> ConfigurationCustomFieldSettings { get; set; } = new();

    public List<Worksite> WorksitesOf(int dataContainerId) =>
        Worksites.TryGetValue(dataContainerId, out var worksites) ? worksites : Worksites[dataContainerId] = new();

    public List<Asset> AssetsOf(int dataContainerId) =>
        Assets.TryGetValue(dataContainerId, out var assets) ? assets : Assets[dataContainerId] = new();

    /// <summary>
    /// A copy of the worksites, assets and histories, for a transaction to restore.
    /// </summary>
    public InMemoryStore Snapshot() => new()
    {
        Worksites = Worksites.ToDictionary(e => e.Key, e => e.Value.Select(w => Copy(w)).ToList()),
        Assets = Assets.ToDictionary(e => e.Key, e => e.Value.ToList()),
        Histories = Histories.ToList()
    };

    public void Restore(InMemoryStore snapshot)
    {
        Worksites = snapshot.Worksites;
        Assets = snapshot.Assets;
        Histories = snapshot.Histories;
    }

    /// <summary>
    /// A deep copy of a worksite; the configurations kept are those the filter accepts.
    /// </summary>
    public static Worksite Copy(Worksite source, Func<Configuration, bool>? configurationFilter = null)
    {
        var copy = new Worksite(source.Name, source.StartDate, source.EndDate, source.CreationUser, source.CreationDate, source.Status!)
        {
            Id = source.Id,
            Code = source.Code,
            Description = source.Description,
            Operator = source.Operator,
            IsActive = source.IsActive,
            ExternId = source.ExternId,
            ExternApplication = source.ExternApplication,
            CustomFields = source.CustomFields.ToList()
        };
        copy.SetReason(source.Reason, source.CustomReason);
        foreach (var configuration in source.Configurations.Where(configurationFilter ?? (_ => true)))
        {
            copy.AddConfiguration(Copy(configuration), isTemplate: true);
        }

        foreach (var rerouting in source.Reroutings)
        {
            copy.AddRerouting(new Rerouting(rerouting.StartDate, rerouting.EndDate, rerouting.ReroutedSubModel, rerouting.ReroutedNode, rerouting.DestinationSubModel, rerouting.DestinationNode, rerouting.Mode, rerouting.Value) { Id = rerouting.Id });
        }

        return copy;
    }

    public static Configuration Copy(Configuration source) =>
        new(source.StartDate, source.EndDate, source.Asset!, source.Label, source.Constraint!)
        {
            Id = source.Id,
            Value = source.Value,
            Unit = source.Unit,
            CustomFields = source.CustomFields.ToList(),
            QuantityUnitLabel = source.QuantityUnitLabel
        };
}
