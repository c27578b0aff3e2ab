/*
 * Returns all units as UnitModel items and takes no parameters.
 */
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetUnits
{
    Task<IEnumerable<UnitModel>> Execute();
}
