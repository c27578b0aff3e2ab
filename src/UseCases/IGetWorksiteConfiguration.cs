/*
 * Fetches one configuration, addressed by worksite Guid and configuration Guid, as an output
 * object.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksiteConfiguration
{
    Task<GetWorksiteConfigurationOutput> Execute(Guid worksiteId, Guid configurationId, int dataContainerId = 1);
}
