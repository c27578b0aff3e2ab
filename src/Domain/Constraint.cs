namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A kind of setting that a configuration puts on an asset of the constraint's asset type.
/// Constraints of one conflict group exclude each other on the same asset.
/// </summary>
public class Constraint
{
    public Constraint(string label, AssetType assetType, int? constraintConflictGroupID, bool? valueRequired, bool? allowNegative, int? timeRoundedInMinute, int? unitId, Guid? quantityId)
    {
        Label = label;
        AssetType = assetType;
        ConstraintConflictGroupID = constraintConflictGroupID;
        ValueRequired = valueRequired;
        AllowNegative = allowNegative;
        TimeRoundedInMinute = timeRoundedInMinute;
        UnitId = unitId;
        QuantityId = quantityId;
    }

    public int? Id { get; init; }
    public string Label { get; }
    public AssetType AssetType { get; }
    public int? ConstraintConflictGroupID { get; }
    public bool? ValueRequired { get; }
    public bool? AllowNegative { get; }
    public int? TimeRoundedInMinute { get; }
    public int? UnitId { get; }
    public Guid? QuantityId { get; }
}
