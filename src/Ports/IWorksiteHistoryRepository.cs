/*
 * Port that lists the history entries of one worksite, identified by a Guid.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IWorksiteHistoryRepository
{
    Task<IEnumerable<WorksiteHistory>> GetWorksiteHistories(Guid worksiteId);
}
