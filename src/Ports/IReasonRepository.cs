/*
 * Port for reasons: list all, fetch one by id, and update a batch.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IReasonRepository
{
    Task<IEnumerable<Reason>> GetReasons();
    Task<Reason> GetById(int reasonId);
    Task Update(IEnumerable<Reason> reasons);
}
