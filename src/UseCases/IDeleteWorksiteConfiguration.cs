/*
 * Deletes one configuration, identified by its Guid, from a given worksite.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IDeleteWorksiteConfiguration
{
    Task Execute(Guid worksiteId, Guid configurationId, int dataContainerId = 1);
}
