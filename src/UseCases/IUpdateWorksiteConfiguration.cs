/*
 * Updates one configuration of a worksite from the same input type used when adding one and
 * returns an output; isTemplate defaults to false.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IUpdateWorksiteConfiguration
{
    Task <UpdateWorksiteConfigurationOutput> Execute(
        Guid worksiteId,
        Guid configurationId, 
        WorksiteConfigurationInput input,
        int dataContainerId = 1,
        bool isTemplate = false
        );
}
