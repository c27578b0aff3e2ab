/*
 * Returns all operators as OperatorModel items and takes no parameters.
 */
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetOperators
{
    Task<IEnumerable<OperatorModel>> Execute();
}
