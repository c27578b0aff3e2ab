/*
 * Produces tabular export data for the worksites in a date range. It checks export permission
 * first, then validates the range. Next it loads worksites with custom fields for all statuses,
 * along with both custom field settings lists. Everything goes to
 * GetWorksitesForExportOutputBuilder together with the localizer and the rerouting flag from
 * WorksiteOptions.
 */
using Microsoft.Extensions.Options;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Shared.Services;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksitesForExport : IGetWorksitesForExport
{
    private readonly IWorksiteRepository worksiteRepository; 
    private readonly IResourceLocalizer<WorksiteResource> localizer;
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IOptions<WorksiteOptions> worksiteOptions;

    public GetWorksitesForExport(
        IWorksiteRepository worksiteRepository,
        IResourceLocalizer<WorksiteResource> localizer,
        IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
        IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
        IAuthorizationChecker authorizationChecker,
        IOptions<WorksiteOptions> worksiteOptions)
    {
        this.worksiteRepository = worksiteRepository;
        this.localizer = localizer;
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksiteOptions = worksiteOptions;
    }

    public async Task<GetWorksitesForExportOutput> Execute(DateTime startDate, DateTime endDate, int dataContainerId = 1)
    {
        // The permission check comes first, ahead of the date validation and any repository call.
        await authorizationChecker.AssertThatUserCanExportWorksite();

        // As in GetWorksitesExtended, equal dates are accepted and only a start after the end
        // throws.
        if(startDate > endDate)
        {
            throw new DateRangeException("The startDate is greater than the endDate");
        }

        // A null status list means no status filter, so worksites of every status are exported.
        var worksites = await worksiteRepository.GetWorksitesWithCustomFields(startDate, endDate, null, dataContainerId);
        var worksiteCustomFieldsSettings = await worksiteCustomFieldSettingRepository.Get();
        var configurationCustomFieldsSettings = await configurationCustomFieldSettingRepository.Get();

        // The options are read through Value at call time, so the builder gets the rerouting flag
        // current for this export.
        return new GetWorksitesForExportOutputBuilder(worksites, localizer, worksiteCustomFieldsSettings, configurationCustomFieldsSettings, worksiteOptions.Value.ReroutingIsActive).Build();
    }
}
