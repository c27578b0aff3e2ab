/*
 * Reads the configuration custom field settings from their repository and maps them to output
 * objects for callers.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetConfigurationCustomFieldSetting : IGetConfigurationCustomFieldsSettings
{
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;

    public GetConfigurationCustomFieldSetting(IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository)
    {
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
    }

    public async Task<IEnumerable<GetCustomFieldsSettingsOutput>> Execute()
    {
        // The mapping is a deferred Select, so output objects are created only when the caller
        // enumerates the result, and again on each enumeration.
        return (await configurationCustomFieldSettingRepository.Get()).ToOutput();
    }
}
