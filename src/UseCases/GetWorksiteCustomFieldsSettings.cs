/*
 * Reads the worksite custom field settings from their repository and maps them to the same output
 * type used for configuration settings.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksiteCustomFieldsSettings : IGetWorksiteCustomFieldsSettings
{
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;

    public GetWorksiteCustomFieldsSettings(IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository)
    {
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
    }

    public async Task<IEnumerable<GetCustomFieldsSettingsOutput>> Execute()
    {
        // The mapping is a deferred Select, so outputs are built only as the caller enumerates
        // them.
        return (await worksiteCustomFieldSettingRepository.Get()).ToOutput();
    }
}
