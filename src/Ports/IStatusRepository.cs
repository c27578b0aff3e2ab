/*
 * Port for statuses: list them, fetch one by id, update a batch, and fetch a single initial
 * status.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IStatusRepository
{
    Task<IEnumerable<Status>> GetStatus();
    Task<Status> GetById(int statusId);
    Task Update(IEnumerable<Status> status);
    Task<Status> GetInitialStatus();
}
