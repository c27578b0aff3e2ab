/*
 * Port for constraints: list them by asset type id, fetch one by a nullable id, and update a
 * batch.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IConstraintRepository
{
    Task<IEnumerable<Constraint>> GetConstraintsByAssetTypeId(int assetTypeId);
    Task<Constraint> GetById(int? constraintId);
    Task Update(IEnumerable<Constraint> constraints);
}
