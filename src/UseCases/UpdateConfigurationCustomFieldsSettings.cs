/*
 * Updates the configuration custom field settings. Inputs are deduplicated by their string Id,
 * mapped to CustomFieldSetting domain objects and passed to the repository's Update. For a
 * repeated Id only the first input is kept, and a warning is logged.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateConfigurationCustomFieldsSettings : IUpdateConfigurationCustomFieldsSettings, IUpdateReferentialData<UpdateCustomFieldsSettingsInput, string>
{
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly ILogger<UpdateConfigurationCustomFieldsSettings> logger;

    public UpdateConfigurationCustomFieldsSettings(IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository, ILogger<UpdateConfigurationCustomFieldsSettings> logger)
    {
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<UpdateCustomFieldsSettingsInput> input)
    {
        // The sequence handed to Update is lazy, so filtering, warnings and mapping happen only as
        // the repository enumerates it.
        await configurationCustomFieldSettingRepository.Update(input.FilterDuplicates<UpdateCustomFieldsSettingsInput, string>(logger).ToDomain());
    }
}
