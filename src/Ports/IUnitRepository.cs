/*
 * Port for units: list all, fetch one by a nullable id, and update a batch.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IUnitRepository
{
    Task<IEnumerable<Unit>> GetUnits();
    Task<Unit> GetById(int? unitId);
    Task Update(IEnumerable<Unit> units);
}
