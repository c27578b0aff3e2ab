/*
 * Validates a date range, then fetches worksites with their custom fields for that range, optional
 * statuses and data container. It also loads the worksite-level and configuration-level custom
 * field settings and maps everything to GetWorksitesExtendedOutput items. The three repository
 * calls run one after another. The settings are fetched once per call and shared by every worksite
 * in the mapping.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksitesExtended : IGetWorksitesExtended
{
    private readonly IWorksiteRepository worksiteRepository;

    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;

    public GetWorksitesExtended(IWorksiteRepository worksiteRepository,
        IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
        IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository)
    {
        this.worksiteRepository = worksiteRepository;
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
    }

    public async Task<IEnumerable<GetWorksitesExtendedOutput>> Execute(DateTime startDate, DateTime endDate, IEnumerable<SystemStatus>? status, int dataContainerId = 1)
    {
        // Equal dates pass; only a start strictly after the end is rejected, before any repository
        // call.
        if(startDate > endDate)
        {
            throw new DateRangeException("The startDate is greater than the endDate");
        }

        // status is materialised once with ToList before the repository call; a null status means
        // no status filter.
        var worksites = await worksiteRepository.GetWorksitesWithCustomFields(startDate, endDate, status?.ToList(), dataContainerId);
        var worksiteCustomFieldSettings = await worksiteCustomFieldSettingRepository.Get();
        var configurationCustomFieldSettings = await configurationCustomFieldSettingRepository.Get();

        // The mapping is a lazy Select, so the outputs are built only when the caller enumerates
        // the result.
        return worksites.ToGetWorksitesExtendedOutputs(worksiteCustomFieldSettings, configurationCustomFieldSettings);
    }
}
