/*
 * Manages worksite templates, which are worksites kept in a dedicated template data container. It
 * creates a template from an existing worksite, lists and deletes templates, and copies a
 * template's configurations onto a real worksite. Configurations whose asset no longer exists in
 * the target container can be reported ahead of a copy, and the copy itself skips them with a
 * warning. A conflicts handler built in the constructor checks each copied configuration, and a
 * blocking conflict can force an active worksite to inactive. Listing fills in missing unit labels
 * from quantities in the entity store.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Management;

internal class WorksiteTemplateManager : IWorksiteTemplateManager
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IAssetRepository assetRepository;
    private readonly IMapper mapper;
    private readonly IEntityStore entityStore;
    private readonly ILogger<WorksiteTemplateManager> logger;
    private readonly ConflictsHandler conflictsHandler;

    public WorksiteTemplateManager(
        IWorksiteRepository worksiteRepository,
        IAssetRepository assetRepository,
        IMapper mapper,
        IEntityStore entityStore,
        ILogger<WorksiteTemplateManager> logger,
        IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        this.assetRepository = assetRepository;
        this.mapper = mapper;
        this.entityStore = entityStore;
        this.logger = logger;
        // Built here rather than injected, and it shares the same repository instance as this
        // manager.
        conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }

    /// <summary>
    /// dataContainerId defaults to 1. The repository builds the template and the result is mapped
    /// to WorksiteTemplate.
    /// </summary>
    public async Task<WorksiteTemplate> CreateWorksiteTemplateAsync(Guid worksiteId, string userName, int dataContainerId = 1)
    {
        var worksiteTemplate =
            await worksiteRepository.CreateWorksiteTemplate(worksiteId, userName, dataContainerId);

        return mapper.Map<WorksiteTemplate>(worksiteTemplate);
    }

    public async Task<IReadOnlyCollection<WorksiteTemplate>> GetWorksiteTemplatesAsync()
    {
        var worksiteTemplates = await worksiteRepository.GetWorksiteTemplates();
        var worksiteTemplatesOutput = mapper.Map<IReadOnlyCollection<WorksiteTemplate>>(worksiteTemplates);
        // Unit labels are filled in after mapping, for every configuration of every template.
        worksiteTemplatesOutput.ForEach(c =>
            c.Configurations.ForEach(AssignQuantityUnitDisplayName));
        return worksiteTemplatesOutput;
    }

    public async Task<IReadOnlyCollection<TemplateError>> GetTemplateConfigurationsThatCannotBeAddedToWorksiteAsync(
        Guid templateId, Guid worksiteId, int dataContainerId)
    {
        var template = await worksiteRepository.GetById(templateId, WorksiteConstants.TemplateDataContainerId);
        if (template == null)
        {
            throw new NotFoundException();
        }

        // A template without configurations cannot produce errors, so the worksite is not even
        // looked up; a missing worksite is detected only when there is something to check.
        if (template.Configurations.Count == 0)
        {
            return Array.Empty<TemplateError>();
        }

        var worksite = await worksiteRepository.GetById(worksiteId, dataContainerId);
        if (worksite == null)
        {
            throw new NotFoundException();
        }

        var result = new List<TemplateError>();

        foreach (var configuration in template.Configurations)
        {
            var asset = configuration.Asset;
            // A configuration without an asset or an asset id cannot point at a missing asset, so
            // it is not reported.
            if (asset == null || !asset.Id.HasValue)
            {
                continue;
            }

            if (await assetRepository.GetById(configuration.Asset.Id.Value, dataContainerId) == null)
            {
                result.Add(new AssetNotFoundTemplateError
                {
                    ConfigurationName = configuration.Label,
                    AssetPath = GetAssetPath(configuration.Asset)
                });
            }
        }

        return result;
    }

    /// <summary>
    /// Walks up through Parent and inserts each label at the front so that the root comes first.
    /// For example, a pump under a station under a network gives "network-station-pump"; a null
    /// asset gives an empty string.
    /// </summary>
    private string GetAssetPath(Asset configurationAsset)
    {
        var parentLabels = new List<string>();
        Asset currentAsset = configurationAsset;
        while (currentAsset != null)
        {
            parentLabels.Insert(0, currentAsset.Label);
            currentAsset = currentAsset.Parent;
        }

        return string.Join("-", parentLabels);
    }

    public async Task<AddTemplateConfigurationToWorksiteOutput> AddTemplateConfigurationToWorksiteAsync(
        Guid templateId, Guid worksiteId, int dataContainerId)
    {
        var template = await worksiteRepository.GetById(templateId, WorksiteConstants.TemplateDataContainerId);
        if (template == null)
        {
            throw new NotFoundException();
        }

        if (template.Configurations.Count == 0)
        {
            // An empty template adds nothing, skips the worksite lookup and reports no forced
            // deactivation.
            return CreateOutput(false);
        }

        var worksite = await worksiteRepository.GetById(worksiteId, dataContainerId);
        if (worksite == null)
        {
            throw new NotFoundException();
        }

        var configurationAdded = false;
        var forceWorksiteToInactive = false;

        foreach (var configuration in template.Configurations)
        {
            // Create a copy for the same reason like definition
            configuration.Id = null;
            // Copied configurations take the worksite's date range, not the template's.
            configuration.StartDate = worksite.StartDate;
            configuration.EndDate = worksite.EndDate;

            var asset = configuration.Asset;

            if (asset == null || asset.Id == null)
            {
                continue;
            }

            // Unlike the error report, a missing asset here is only logged, and the configuration
            // is skipped.
            if (await assetRepository.GetById(configuration.Asset.Id.Value, dataContainerId) == null)
            {
                logger.LogWarning("The '{AssetPath}' asset in the '{ConfigurationLabel}' configuration no longer exists",
                    GetAssetPath(configuration.Asset), configuration.Label);
                continue;
            }

            // Checked before this configuration is added, so the worksite already holds any
            // configurations added earlier in this loop.
            var blockingConflictsCount = (await conflictsHandler.GetBlockingConflicts(worksite, configuration, dataContainerId)).Count;

            // Blocking conflicts matter only for an active worksite. The configuration is still
            // added either way, and one conflicting configuration is enough to set the flag.
            if (blockingConflictsCount > 0 && worksite.IsActive)
            {
                forceWorksiteToInactive = true;
            }

            worksite.AddConfiguration(configuration);
            configurationAdded = true;
        }

        // The repository is called only if at least one configuration passed the checks, and it
        // receives the inactive flag together with them.
        if (configurationAdded)
        {
            await worksiteRepository.AddWorksiteConfigurations(worksite, dataContainerId, isTemplate: false, forceWorksiteToInactive);
        }

        return CreateOutput(forceWorksiteToInactive);
    }

    public async Task DeleteWorksiteTemplateAsync(Guid templateId)
    {
        var template = await worksiteRepository.GetById(templateId, WorksiteConstants.TemplateDataContainerId);
        if (template == null)
        {
            throw new NotFoundException();
        }

        await worksiteRepository.Delete(template, WorksiteConstants.TemplateDataContainerId);
    }

    private void AssignQuantityUnitDisplayName(WorksiteConfigurationOutput configuration)
    {
        if (configuration.QuantityId != null)
        {
            var quantityId = (Guid)configuration.QuantityId;
            if (configuration.Unit == null)
            {
                // Runs only for a configuration that has a quantity and no unit. The quantity is
                // looked up by id among the entity store's entities, and a null Value is passed on
                // as null.
                var quantity = entityStore.Entities.OfType<Quantity>().FirstOrDefault(c => quantityId == c.Id);

                if (quantity?.Unit != null)
                {
                    (_, string unitName) = quantity.GetConvertedDisplayValueAndUnitLabel(
                        configuration.Value == null
                            ? null
                            : (double)configuration.Value);

                    // Only the unit label is kept. The converted value is discarded, and
                    // configuration.Value stays as it was.
                    configuration.Unit = unitName;
                }
            }
        }
    }

    private static AddTemplateConfigurationToWorksiteOutput CreateOutput(bool forceWorksiteToInactive)
    {
        return new AddTemplateConfigurationToWorksiteOutput
        {
            ForceWorksiteToInactive = forceWorksiteToInactive
        };
    }
}

/// <summary>
/// Output model of the template manager; Name and Configurations start with null-forgiving
/// initializers and are expected to be set by mapping.
/// </summary>
public class WorksiteTemplate
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public IReadOnlyCollection<WorksiteConfigurationOutput> Configurations { get; set; } = null!;
}
