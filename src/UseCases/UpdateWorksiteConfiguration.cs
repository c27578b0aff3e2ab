/*
 * Updates one configuration of a worksite. Execute checks permission, then loads the worksite,
 * asset, optional unit and constraint. It adjusts the input in place: a unit and converted value
 * come from the constraint's quantity when no unit was given, and both dates are rounded when the
 * constraint has a time step. It builds a new Configuration, asks the conflicts handler whether an
 * active non-template worksite must become inactive, applies and saves the change, emits an update
 * message, and returns that flag.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NotFoundException = Lordetro.Aquadvanced.Worksites.Application.Exceptions.NotFoundException;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Em2s.Application.Authorization;

/// <inheritdoc cref="IUpdateWorksiteConfiguration"/>
internal class UpdateWorksiteConfiguration : IUpdateWorksiteConfiguration
{
    private readonly IWorksiteRepository worksiteRepository;
    /// <summary>
    /// Built in the constructor rather than injected; it throws NotFoundException when the asset,
    /// unit or constraint is missing.
    /// </summary>
    private readonly WorksiteConfigurationHandler worksiteConfigurationHandler;
    private readonly ConflictsHandler conflictsHandler;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;
    private readonly IEntityStore entityStore;

    /// <summary>
    /// The asset, unit and constraint repositories and the conflicts service are not stored; they
    /// only feed the two handlers created here.
    /// </summary>
    public UpdateWorksiteConfiguration(
        IWorksiteRepository worksiteRepository,
        IAssetRepository assetRepository,
        IUnitRepository unitRepository,
        IConstraintRepository constraintRepository,
        IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
        IAuthorizationChecker authorizationChecker,
        IWorksitesBusService worksitesBusService,
        IEntityStore entityStore,
        IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
        this.entityStore = entityStore;

        this.worksiteConfigurationHandler = new WorksiteConfigurationHandler(
            assetRepository, 
            unitRepository, 
            constraintRepository);

        this.conflictsHandler = new ConflictsHandler(
            worksiteRepository,
            worksiteConflictsService);
    }

    public async Task<UpdateWorksiteConfigurationOutput> Execute(
        Guid worksiteId,
        Guid configurationId,
        WorksiteConfigurationInput input,
        int dataContainerId = 1,
        bool isTemplate = false)
    {
        await this.authorizationChecker.AssertThatUserCanUpdateWorksiteConfiguration();
        // Templates are read from the template data container; assets and persistence still use
        // the caller's dataContainerId.
        var currentDataContainerId = isTemplate ? WorksiteConstants.TemplateDataContainerId : dataContainerId;

        var worksite = await this.GetWorksiteById(worksiteId, currentDataContainerId);
        var asset = await this.worksiteConfigurationHandler.GetAssetById(input, dataContainerId);
        // GetUnitById throws on a null lookup, so it is only called when UnitId is set; otherwise
        // unit stays null and may be derived from the quantity below.
        Unit? unit = input.UnitId is not null
            ? await this.worksiteConfigurationHandler.GetUnitById(input)
            : null;
        // The handler throws when the constraint is missing, so it is non-null from here; the
        // constraint! in CreateConfigurationDomain relies on this.
        var constraint = await this.worksiteConfigurationHandler.GetConstraintById(input);
        var configurationCustomFieldsSettings = await this.configurationCustomFieldSettingRepository.Get();
        if (constraint?.QuantityId is Guid quantityId)
        {
            // Only without an explicit unit: the quantity is looked up by id among the entity
            // store's Quantity entities. If it exists and has a unit, a Unit is built from its
            // display symbol and input.Value goes through ConvertFromDisplayUnit. If not, unit
            // stays null and the value is kept as sent.
            if (unit is null)
            {
                var quantity = this.entityStore.Entities
                    .OfType<Quantity>()
                    .FirstOrDefault(c => quantityId == c.Id);
                if (quantity?.Unit is not null)
                {
                    unit = new Unit(quantity.GetDisplayUnitSymbol());
                    // The value passes through double and back to decimal, so decimal digits
                    // beyond double precision can be lost.
                    input.Value = (decimal?)quantity.ConvertFromDisplayUnit((double?)input.Value);
                }
            }
        }

        // Both dates are rounded with the same step, e.g. a TimeRoundedInMinute of 15 gives
        // TimeSpan.FromMinutes(15). This happens before the conflict check, so conflicts are
        // judged on the rounded dates.
        if (constraint?.TimeRoundedInMinute is { } timeRoundedInMinute)
        {
            input.StartDate = input.StartDate.Round(TimeSpan.FromMinutes(timeRoundedInMinute));
            input.EndDate = input.EndDate.Round(TimeSpan.FromMinutes(timeRoundedInMinute));
        }

        // The configuration takes its id from the configurationId argument, not from the input.
        // Custom fields are built against every setting returned by the repository.
        var configurationToUpdate = CreateConfigurationDomain(
            configurationId,
            input,
            asset,
            unit,
            constraint,
            configurationCustomFieldsSettings.ToList());

        var forceWorksiteToInactive = false;

        // Conflicts are checked only for non-template, currently active worksites; otherwise the
        // flag stays false. The check runs before UpdateConfiguration, so it sees the worksite
        // before the change is applied.
        if (!isTemplate && worksite.IsActive)
        {
            forceWorksiteToInactive = await this.conflictsHandler
                .ForceWorksiteWithConflictsToInactive(worksite, configurationToUpdate, currentDataContainerId);
        }

        // The save uses the caller's dataContainerId even for templates. The id passed is the
        // configurationId set in CreateConfigurationDomain, so the ! never fails.
        worksite.UpdateConfiguration(configurationToUpdate, isTemplate);
        await this.worksiteRepository.UpdateWorksiteConfiguration(
            worksite,
            configurationToUpdate.Id!.Value,
            dataContainerId,
            isTemplate,
            forceWorksiteToInactive);

        // The message carries the template container for templates, matching the container the
        // worksite was read from.
        this.worksitesBusService.Emit(new UpdateWorksiteMessage(currentDataContainerId, worksiteId));

        // The output carries only whether the worksite was forced inactive.
        return CreateOutput(forceWorksiteToInactive);
    }

    private static Configuration CreateConfigurationDomain(
        Guid id,
        WorksiteConfigurationInput input,
        Asset asset,
        Unit? unit,
        Constraint? constraint,
        List<CustomFieldSetting> configurationCustomFieldsSettings) =>
        new Configuration(input.StartDate, input.EndDate, asset, input.Label, constraint!)
        {
            Id = id,
            Value = input.Value,
            Unit = unit,
            CustomFields = new CustomFieldsBuilder(input.CustomFields, configurationCustomFieldsSettings).Build()
        };

    /// <summary>
    /// A null from the repository becomes a NotFoundException, so Execute never continues with a
    /// missing worksite.
    /// </summary>
    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1) =>
        await this.worksiteRepository.GetById(worksiteId, dataContainerId)
        ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");

    private static UpdateWorksiteConfigurationOutput CreateOutput(bool forceWorksiteToInactive) =>
        new()
        {
            ForceWorksiteToInactive = forceWorksiteToInactive
        };
}

/// <summary>
/// Represents the output configuration for updating a worksite.
/// </summary>
public class UpdateWorksiteConfigurationOutput
{
    /// <summary>
    /// Gets or sets a value indicating whether it forces the worksite to be inactive.
    /// </summary>
    public bool ForceWorksiteToInactive { get; set; }
}
