/*
 * Lists selectable assets as output items for a data container, which defaults to 1.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetSelectableAssets
{
    Task<IEnumerable<SelectableAssetOutput>> Execute(int dataContainerId = 1);
}
