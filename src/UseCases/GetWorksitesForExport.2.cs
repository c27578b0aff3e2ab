using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Shared.Services;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Domain.Enums;
using Microsoft.Extensions.Options;
using Lordetro.Aquadvanced.Worksites.Domain.Providers;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;
public interface IGetWorksitesForExport
{
    Task<GetWorksitesForExportOutput> Execute(DateTime startDate, DateTime endDate);
}

public class GetWorksitesForExportOutput
{
    public IEnumerable<string> Headers { get; set; }
    public IEnumerable<GetWorksitesForExportRowOutput> Rows { get; set; }
}

/// <summary>
/// Loads the worksites for the period and both custom field setting lists, then hands the table
/// layout to the builder.
/// </summary>
internal class GetWorksitesForExport : IGetWorksitesForExport
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly ICustomFieldRepository customFieldsRepository;
    private readonly IResourceLocalizer<WorksiteResource> localizer;
    private readonly IOptions<Settings.Settings> settings;

    public GetWorksitesForExport(IWorksiteRepository worksiteRepository,
        IResourceLocalizer<WorksiteResource> localizer,
        ICustomFieldRepository customFieldsRepository,
        IOptionsSnapshot<Settings.Settings> settings)
    {
        this.worksiteRepository = worksiteRepository;
        this.localizer = localizer;
        this.customFieldsRepository = customFieldsRepository;
        this.settings = settings;
    }

    /// <summary>
    /// Unlike the list use case, no check is made here that startDate precedes endDate.
    /// </summary>
    public async Task<GetWorksitesForExportOutput> Execute(DateTime startDate, DateTime endDate)
    {
        IEnumerable<Domain.Worksite> worksites = await worksiteRepository.GetWorksitesForExport(startDate, endDate);
        IEnumerable<Domain.CustomFieldSetting> worksiteCustomFields = await customFieldsRepository.GetCustomFieldsSetting(TypeEnum.Worksite);
        IEnumerable<Domain.CustomFieldSetting> configurationCustomFields = await customFieldsRepository.GetCustomFieldsSetting(TypeEnum.Configuration);

        // The rerouting flag is read from a per-request options snapshot, so a settings change
        // applies to the next export.
        return new GetWorksitesForExportOutputBuilder(worksites, localizer, worksiteCustomFields, configurationCustomFields, settings.Value.ReroutingIsActive).Build();
    }

}

public class GetWorksitesForExportRowOutput
{
    public IEnumerable<string> RowData { get; set; }
    public GetWorksitesForExportRowOutput() { }
}
