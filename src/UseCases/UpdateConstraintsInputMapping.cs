/*
 * Builds Constraint domain objects from inputs, resolving each input's AssetTypeId against a
 * supplied list of asset types.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class UpdateConstraintsInputMapping
{
    public static IEnumerable<Domain.Constraint> ToDomain(this IEnumerable<UpdateConstraintsInput> inputs, IList<AssetType> assetTypes)
    {
        var constraints = new List<Domain.Constraint>();
        foreach (var input in inputs)
        {
            // The first matching asset type is used. An input whose asset type is not in the list
            // is dropped without error, so the result can be shorter than the input.
            var assetType = assetTypes.FirstOrDefault(a => a.Id == input.AssetTypeId);
            if (assetType is not null)
            {
                constraints.Add(new Domain.Constraint(input.Label, assetType, input.ConstraintConflictGroupID, input.ValueRequired, input.AllowNegative, input.TimeRoundedInMinute, input.UnitId, input.QuantityId)
                {
                    Id = input.Id
                });
            }
        }
        // The list is built eagerly, so every lookup is finished before returning.
        return constraints;
    }
}
