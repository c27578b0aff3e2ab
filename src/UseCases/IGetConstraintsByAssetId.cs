/*
 * Synchronous: filters a sequence of constraint ids for one asset Guid and returns ids.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Shared;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetConstraintsByAssetId
{
    IEnumerable<int> GetFilteredConstraintList(Guid assetId, IEnumerable<int> constraintIds);
}
