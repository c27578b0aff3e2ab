/*
 * Adds one configuration to a worksite or template after an authorization check. It loads the
 * worksite, asset, optional unit, constraint and configuration custom-field settings, then adjusts
 * the input: a unit taken from the quantity, the full template date range, and rounding. From that
 * it builds the domain configuration. For an active non-template worksite, conflicts are checked
 * before the configuration is attached, and the resulting flag is persisted with it. An update
 * message is then emitted, and the stored configuration is mapped to the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class AddWorksiteConfiguration : IAddWorksiteConfiguration
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;
    private readonly IEntityStore entityStore;
    /// <summary>
    /// Built here from the asset, unit and constraint repositories rather than injected, so those
    /// three repositories are reached only through this handler.
    /// </summary>
    private readonly WorksiteConfigurationHandler worksiteConfigurationHandler;
    private readonly ConflictsHandler conflictsHandler;

    public AddWorksiteConfiguration(
       IWorksiteRepository worksiteRepository
       , IAssetRepository assetRepository
       , IUnitRepository unitRepository
       , IConstraintRepository constraintRepository
       , IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository
       , IAuthorizationChecker authorizationChecker
       , IWorksitesBusService worksitesBusService
       , IEntityStore entityStore
       , IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
        this.entityStore = entityStore;
        this.worksiteConfigurationHandler = new WorksiteConfigurationHandler(assetRepository, unitRepository, constraintRepository);
        this.conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }

    public async Task<AddWorksiteConfigurationOutput> Execute(Guid worksiteId, WorksiteConfigurationInput input, int dataContainerId = 1, bool isTemplate = false)
    {
        // Awaited before any lookup, so the permission check completes before any repository is
        // read.
        await authorizationChecker.AssertThatUserCanAddWorksiteConfiguration();

        // Templates live in the template data container; the worksite is read and the update
        // message sent there, while the asset is still looked up in the caller's container.
        var currentDataContainerId = isTemplate ? WorksiteConstants.TemplateDataContainerId : dataContainerId;
        var worksite = await GetWorksiteById(worksiteId, currentDataContainerId);
        var asset = await worksiteConfigurationHandler.GetAssetById(input, dataContainerId);
        // The lookup is skipped when no UnitId is given, which leaves unit null and lets the
        // quantity fallback below apply.
        Unit unit = input.UnitId is null ? null : await worksiteConfigurationHandler.GetUnitById(input);
        var constraint = await worksiteConfigurationHandler.GetConstraintById(input);
        var configurationCustomFieldsSettings = await configurationCustomFieldSettingRepository.Get();
        // When the constraint has a quantity and no unit was given, the value is taken as entered in
        // the quantity's display unit and converted back, and the display symbol becomes the unit.
        var quantity = constraint?.QuantityId is Guid quantityId && unit == null
            ? entityStore.Entities.OfType<Quantity>().FirstOrDefault(c => quantityId == c.Id)
            : null;
        // A quantity without a Unit leaves both the value and the null unit unchanged.
        if (quantity?.Unit != null)
        {
            unit = new Unit(quantity.GetDisplayUnitSymbol());
            input.Value = (decimal?)quantity.ConvertFromDisplayUnit((double?)input.Value);
        }

        // Templates span the whole time range, whatever dates the caller sent.
        if (isTemplate)
        {
            input.StartDate = DateTimeHelper.UtcMinValue;
            input.EndDate = DateTimeHelper.UtcMaxValue;
        }

        // Runs after the template range is set, so template bounds also pass through
        // DateTimeHelper.Round. With TimeRoundedInMinute 15, both dates are rounded to a 15-minute
        // step.
        if (constraint?.TimeRoundedInMinute is int timeRounded)
        {
            input.StartDate = DateTimeHelper.Round(input.StartDate, TimeSpan.FromMinutes(timeRounded));
            input.EndDate = DateTimeHelper.Round(input.EndDate, TimeSpan.FromMinutes(timeRounded));
        }

        var configurationToCreate = CreateConfigurationDomain(input, asset, unit, constraint, configurationCustomFieldsSettings.ToList());

        var forceWorksiteToInactive = false;
        // The conflict check runs before AddConfiguration and only for active, non-template
        // worksites; otherwise the flag stays false.
        if (isTemplate == false && worksite.IsActive)
        {
            forceWorksiteToInactive = await conflictsHandler.ForceWorksiteWithConflictsToInactive(worksite, configurationToCreate, currentDataContainerId);
        }

        worksite.AddConfiguration(configurationToCreate, isTemplate);
        // The first element of the returned collection is taken as the created configuration; an
        // empty result would make First() throw.
        var addedConfiguration = (await worksiteRepository.AddWorksiteConfigurations(worksite, dataContainerId, isTemplate: isTemplate, forceWorksiteToInactive: forceWorksiteToInactive)).First();
        // Emitted only after the repository call completes, using the container the worksite was
        // read from.
        worksitesBusService.Emit(new UpdateWorksiteMessage(currentDataContainerId, worksiteId));
        return CreateOutput(addedConfiguration, forceWorksiteToInactive);
    }

    private static Configuration CreateConfigurationDomain(WorksiteConfigurationInput input, Asset asset, Unit unit, Constraint constraint, List<CustomFieldSetting> customFieldSettings)
    {
        return new Configuration(input.StartDate, input.EndDate, asset, input.Label, constraint)
        {
            Value = input.Value,
            Unit = unit,
            CustomFields = new CustomFieldsBuilder(input.CustomFields, customFieldSettings).Build()
        };
    }

    /// <summary>
    /// Missing ids map to Guid.Empty or 0. UnitId is reported only when the constraint has no
    /// quantity, because only then did the unit come from input.UnitId rather than from a display
    /// symbol.
    /// </summary>
    private static AddWorksiteConfigurationOutput CreateOutput(Configuration configuration, bool forceWorksiteToInactive)
    {
        return new AddWorksiteConfigurationOutput()
        {
            Id = configuration.Id ?? Guid.Empty,
            StartDate = configuration.StartDate,
            EndDate = configuration.EndDate,
            AssetId = configuration.Asset.Id ?? Guid.Empty,
            Label = configuration.Label,
            Value = configuration.Value,
            UnitId = configuration.Constraint.QuantityId is null ? configuration.Unit?.Id : null,
            ConstraintId = configuration.Constraint.Id ?? default,
            CustomFields = configuration.CustomFields.ToOutput(),
            ForceWorksiteToInactive = forceWorksiteToInactive
        };
    }

    /// <summary>
    /// Throws NotFoundException instead of returning null, so Execute uses the worksite without
    /// null checks.
    /// </summary>
    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }
}
