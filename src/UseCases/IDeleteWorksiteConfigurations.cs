/*
 * Deletes several configurations of one worksite in a single call, given their Guids as a list.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IDeleteWorksiteConfigurations
{
    Task Execute(Guid worksiteId,
        List<Guid> configurationsIds, int dataContainerId = 1);
}
