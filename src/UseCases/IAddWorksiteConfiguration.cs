/*
 * Adds a configuration to a worksite from an input; dataContainerId defaults to 1 and isTemplate
 * to false.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IAddWorksiteConfiguration
{
    Task<AddWorksiteConfigurationOutput> Execute(
        Guid worksiteId,
        WorksiteConfigurationInput input,
        int dataContainerId = 1,
        bool isTemplate = false);
}
