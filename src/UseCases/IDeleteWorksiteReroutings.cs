/*
 * Deletes several reroutings of one worksite, given their Guids as a list.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IDeleteWorksiteReroutings
{
    Task Execute(Guid worksiteId,
        List<Guid> reroutingsIds, int dataContainerId = 1);
}
