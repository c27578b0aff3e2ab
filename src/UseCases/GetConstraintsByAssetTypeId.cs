namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

/// <inheritdoc />
internal class GetConstraintsByAssetTypeId : IGetConstraintsByAssetTypeId
{
    private readonly IConstraintRepository constraintRepository;
    private readonly IEntityStore entityStore;

    public GetConstraintsByAssetTypeId(
        IConstraintRepository constraintRepository,
        IEntityStore entityStore)
    {
        this.constraintRepository = constraintRepository;
        this.entityStore = entityStore;
    }

    /// <inheritdoc />
    public async Task<IEnumerable<GetConstraintsByAssetTypeIdOutput>> Execute(int assetTypeId)
    {
        // The constraints are enumerated several times below, so the repository result should be a
        // materialised collection.
        var constraints = await this.constraintRepository.GetConstraintsByAssetTypeId(assetTypeId);
        var quantityIds = constraints
            .Where(c => c.QuantityId != null)
            .Select(c => c.QuantityId).ToArray();
        // Only quantities referenced by these constraints are kept, keyed by id, with the display
        // unit symbol as the label.
        var quantityLabels = this.entityStore.Entities
            .OfType<Quantity>()
            .Where(c => quantityIds.Contains(c.Id))
            .ToDictionary(
                c => c.Id,
                c => c.GetDisplayUnitSymbol()
            );

        return constraints.ToOutput(quantityLabels);
    }
}

/// <summary>
/// Represents the output for a constraint by asset type.
/// </summary>
public class GetConstraintsByAssetTypeIdOutput
{
    /// <summary>
    /// Gets or sets the id of the constraint.
    /// </summary>
    public int? Id { get; set; }

    /// <summary>
    /// Gets or sets the id of the constraint conflict.
    /// </summary>
    public int? ConstraintConflictGroupID { get; set; }

    /// <summary>
    /// Gets or sets the label of the constraint.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the constraint requires a value.
    /// </summary>
    public bool? ValueRequired { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the constraint allows negative values.
    /// </summary>
    public bool? AllowNegative { get; set; }

    /// <summary>
    /// Gets or sets the time rounded in minutes.
    /// </summary>
    public int? TimeRoundedInMinute { get; set; }

    /// <summary>
    /// Gets or sets the id of the unit.
    /// </summary>
    public int? UnitId { get; set; }

    /// <summary>
    /// Gets or sets the label of the quantity.
    /// </summary>
    public string? QuantityLabel { get; set; }

    /// <summary>
    /// Gets or sets the id of the quantity.
    /// </summary>
    public Guid? QuantityId { get; set; }
}

internal static class GetConstraintsByAssetTypeIdOutputMapping
{
    /// <summary>
    /// Constraints with no quantity, or whose quantity is not in the store, get a null
    /// QuantityLabel.
    /// </summary>
    public static IEnumerable<GetConstraintsByAssetTypeIdOutput> ToOutput(
        this IEnumerable<Constraint> constraints,
        IReadOnlyDictionary<Guid, string> quantityLabels)
    {
        return constraints
            .Select(constraint =>
                new GetConstraintsByAssetTypeIdOutput
                {
                    Id = constraint.Id ?? 0,
                    ConstraintConflictGroupID = constraint.ConstraintConflictGroupID,
                    Label = constraint.Label,
                    QuantityId = constraint.QuantityId,
                    QuantityLabel = quantityLabels.FirstOrDefault(c => c.Key == constraint.QuantityId).Value,
                    UnitId = constraint.UnitId,
                    ValueRequired = constraint.ValueRequired,
                    TimeRoundedInMinute = constraint.TimeRoundedInMinute,
                    AllowNegative = constraint.AllowNegative
                });
    }
}
