/*
 * Returns all statuses as StatusModel items and takes no parameters.
 */
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetStatus
{
    Task<IEnumerable<StatusModel>> Execute();
}
