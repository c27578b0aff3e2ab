/*
 * Constraint as received for update. The nullable Id lets it be deduplicated as referential data,
 * and its AssetTypeId must match a supplied asset type for the mapping to keep it.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class UpdateConstraintsInput : IReferentialData<int?>
{
    public int? Id { get; set; }
    public int? ConstraintConflictGroupID { get; set; }
    public string? Label { get; set; }
    public int AssetTypeId { get; set; }
    public bool? ValueRequired { get; set; }
    public bool? AllowNegative { get; set; }
    public int? TimeRoundedInMinute { get; set; }
    public int? UnitId { get; set; }
    public Guid? QuantityId { get; set; }
}
