/*
 * Deletes a worksite by Guid, in container 1 unless another is given.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;
public interface IDeleteWorksite
{
    Task Execute(Guid worksiteId, int dataContainerId = 1);
}
