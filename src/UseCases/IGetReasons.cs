/*
 * Returns all reasons as ReasonModel items and takes no parameters.
 */
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetReasons
{
    Task<IEnumerable<ReasonModel>> Execute();
}
