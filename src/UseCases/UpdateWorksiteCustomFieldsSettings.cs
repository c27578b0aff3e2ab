/*
 * Updates the worksite custom field settings. Inputs are deduplicated by their string Id, mapped
 * to CustomFieldSetting domain objects and passed to the worksite repository's Update. For a
 * repeated Id only the first input is kept, and a warning is logged.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateWorksiteCustomFieldsSettings : IUpdateWorksiteCustomFieldsSettings, IUpdateReferentialData<UpdateCustomFieldsSettingsInput, string>
{
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly ILogger<UpdateWorksiteCustomFieldsSettings> logger;

    public UpdateWorksiteCustomFieldsSettings(IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository, ILogger<UpdateWorksiteCustomFieldsSettings> logger)
    {
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<UpdateCustomFieldsSettingsInput> input)
    {
        // The sequence handed to Update is lazy, so filtering, warnings and mapping happen only as
        // the repository enumerates it.
        await worksiteCustomFieldSettingRepository.Update(input.FilterDuplicates<UpdateCustomFieldsSettingsInput, string>(logger).ToDomain());
    }
}
