/*
 * Reconciles the worksites stored for one external application with a full list sent by that
 * application. Entries with a new id are created, entries with a known id are updated, and stored
 * worksites missing from the list are deleted. Synchronize drives the run and hands each entry to
 * CreateWorksite or UpdateWorksite. Both of those run the field-by-field ValidateAndSet steps
 * through ValidateAndTranslateWorksite, and creation also builds configurations and custom fields.
 * Problems go as warnings or errors into one SynchronizationResult shared by all methods, so a bad
 * entry is skipped rather than stopping the run. Reference lookups go through a nested handler
 * that caches every answer, and permissions are checked per created or updated worksite and once
 * for all deletions.
 */
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Em2s.Application.Web.API.Identity;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Each instance owns its reference cache and its conflicts handler, so lookups made during one
/// Synchronize call are reused by later calls on the same instance.
/// </summary>
class SynchronizeWorksite : ISynchronizeWorksite
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IIdentityService identityService;
    /// <summary>
    /// Built in the constructor from the injected repositories rather than injected itself; its
    /// caches live exactly as long as this object.
    /// </summary>
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;
    private readonly ConflictsHandler conflictsHandler;

    public SynchronizeWorksite(IWorksiteRepository worksiteRepository,
                               IReasonRepository reasonRepository,
                               IOperatorRepository operatorRepository,
                               IStatusRepository statusRepository,
                               IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
                               IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
                               IAssetRepository assetRepository,
                               IUnitRepository unitRepository,
                               IConstraintRepository constraintRepository,
                               IAuthorizationChecker authorizationChecker,
                               IIdentityService identityService,
                               IWorksiteConflictsService worksiteConflictsService)

    {
        this.worksiteRepository = worksiteRepository;
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
        this.authorizationChecker = authorizationChecker;
        this.identityService = identityService;
        // The reason, operator, status, asset, unit and constraint repositories are kept only
        // inside this handler, so every lookup of those references passes through its caches.
        worksiteReferencesHandler = new WorksiteReferencesHandler(reasonRepository,
                                                                  operatorRepository,
                                                                  statusRepository,
                                                                  assetRepository,
                                                                  unitRepository,
                                                                  constraintRepository);
        // Shares the same worksite repository instance used for create, update and delete.
        conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }

    /// <summary>
    /// Reports failures in the returned result instead of throwing. An empty application name ends
    /// the call with one error and no repository access, and any other exception is caught and
    /// logged.
    /// </summary>
    public async Task<SynchronizationResult> Synchronize(string applicationName, IReadOnlyCollection<WorksiteToSynchronized> worksites)
    {
        var result = new SynchronizationResult();

        if (String.IsNullOrWhiteSpace(applicationName))
        {
            result.LogError("Application name cannot be null or empty");
            return result;
        }

        try
        {
            var applicationWorksites = await worksiteRepository.GetApplicationWorksites(applicationName);
            // Stored worksites are keyed by ExternId, the id the application uses. A duplicate or
            // null ExternId among them makes ToDictionary throw, which the catch below reports
            // before anything has been changed.
            var existingWorksites = applicationWorksites.ToDictionary(ws => ws.ExternId);

            // Blank ids are dropped and repeats collapsed so that the key set holds each usable
            // incoming id once. The first occurrence is kept, which is the same one the loop below
            // applies.
            var worksitesToSynchronized = worksites.Where(ws => !String.IsNullOrWhiteSpace(ws.Id))
                                                   .GroupBy(ws => ws.Id)
                                                   .ToDictionary(ws => ws.Key, ws => ws.First());

            var existingWorksiteIds = new HashSet<string>(existingWorksites.Keys);
            var newWorksiteIds = new HashSet<string>(worksitesToSynchronized.Keys);

            // Example: stored ids {A, B} and incoming [A, C, A, ""] give create {C} and delete
            // {B}, while A is updated. Ids match by the default case-sensitive string comparison.
            HashSet<string> worksiteIdsToCreate = new HashSet<string>(newWorksiteIds.Except(existingWorksiteIds));
            HashSet<string> worksiteIdsToDelete = new HashSet<string>(existingWorksiteIds.Except(newWorksiteIds));
            // Tracks ids already handled in the loop, so that a repeated id is warned about and
            // only its first entry is applied.
            HashSet<string> processedWorksiteIds = new HashSet<string>();

            // Entries are processed in input order and awaited one at a time, so messages in the
            // result follow the input order. The index is kept only for the blank-id warning,
            // since such an entry has nothing else to identify it.
            for (var index = 0; index < worksites.Count; index++)
            {
                var worksite = worksites.ElementAt(index);

                if (String.IsNullOrWhiteSpace(worksite.Id))
                {
                    result.LogWarning($"The worksite at index \"{index}\" cannot be saved because its id is null or empty");
                    continue;
                }

                if (processedWorksiteIds.Contains(worksite.Id))
                {
                    result.LogWarning(worksite.Id, "The worksite has been provided many times. Only the first one was saved");
                    continue;
                }

                processedWorksiteIds.Add(worksite.Id);

                if (worksiteIdsToCreate.Contains(worksite.Id))
                {
                    await CreateWorksite(result, applicationName, worksite);
                    continue;
                }

                // An id outside the create set is non-blank and present in the incoming set, so it
                // must be a stored ExternId and this lookup cannot miss.
                await UpdateWorksite(result, applicationName, worksite, existingWorksites[worksite.Id]);
            }

            // Deletion is all or nothing: without the deletion permission none of the missing
            // worksites is removed, and the method returns with a single warning. The permission
            // is only asked for when there is something to delete.
            if (worksiteIdsToDelete.Count > 0 && !await CurrentUserHasPermission(WorksitePermissions.WorksiteDeletion))
            {
                result.LogWarning("You are not allowed to delete worksites");
                return result;
            }

            // Deletions run only after every create and update. A repository failure part way
            // through stops the remaining deletions and is reported by the catch.
            foreach (var id in worksiteIdsToDelete)
            {
                await DeleteWorksite(result, existingWorksites[id]);
            }
        }
        catch (Exception e)
        {
            // Only the exception message is kept. Creations, updates and deletions already made
            // stay in place, and their ids stay in the result next to this error.
            result.LogError($"Synchronization failed due to the following error : \"{e.Message}\"");
        }

        return result;
    }

    /// <summary>
    /// The new Worksite is filled in memory and written with a single Create call only after
    /// validation passes, so an invalid entry leaves nothing stored and its id is not added. A
    /// missing configuration permission only drops the configurations; the worksite itself is still
    /// created, with a warning.
    /// </summary>
    private async Task CreateWorksite(SynchronizationResult result, string applicationName, WorksiteToSynchronized newWorksite)
    {
        if (!await CurrentUserHasPermission(WorksitePermissions.WorksiteEdition))
        {
            result.LogWarning(newWorksite.Id, "You are not allowed to create worksites");
            return;
        }

        // The creator and creation time come from the current identity and ThreadContext.UtcNow,
        // not from the incoming data.
        var worksite = new Worksite(identityService.CurrentUserId, ThreadContext.UtcNow);

        var createResult = await ValidateAndTranslateWorksite(result, applicationName, newWorksite, worksite, StatusValidationContext.Creation);

        if (!createResult.Valid)
            return;

        if (!await CurrentUserHasPermission(WorksitePermissions.ConfigurationEditionDeletion))
        {
            result.LogWarning(newWorksite.Id, "You are not allowed to edit worksites configuration");
        }
        else
        {
            await CreateWorksiteConfiguration(result, newWorksite, worksite);
        }

        // Custom field settings are read again for every created worksite and keyed by Id. Two
        // settings sharing an Id make ToDictionary throw, which ends the whole run through
        // Synchronize's catch.
        var settings = await worksiteCustomFieldSettingRepository.Get();
        var fieldSettings = settings.ToDictionary(f => f.Id);

        // ToList runs the lazy translator right here, so its warnings and unknown-field entries
        // are recorded exactly once and before Create.
        worksite.CustomFields = ValidateAndTranslateWorksiteCustomFields(result,
                                                                         newWorksite.Id,
                                                                         newWorksite.CustomFields,
                                                                         fieldSettings).ToList();

        await worksiteRepository.Create(worksite);
        result.AddAddedWorksitesIds(newWorksite.Id);
    }

    /// <summary>
    /// Each incoming configuration is checked on its own, and a failure logs a warning and skips
    /// just that one, so the worksite can end up with some, all or none of them. Configuration
    /// settings are loaded once per call and shared by all configurations.
    /// </summary>
    private async Task CreateWorksiteConfiguration(SynchronizationResult result, WorksiteToSynchronized newWorksite, Worksite worksite)
    {
        var settings = await configurationCustomFieldSettingRepository.Get();

        var configurationCustomFieldSettings = settings.ToDictionary(f => f.Id);

        foreach (var configuration in newWorksite.Configurations)
        {
            // Asset, unit and constraint are checked in that order, and the first failure skips
            // the rest, so a configuration gets at most one reference warning.
            var assetResult = await ValidateAndGetConfigurationAsset(result, newWorksite, configuration);

            if (!assetResult.Valid)
                continue;

            var unitResult = await ValidateAndGetConfigurationUnit(result, newWorksite, configuration);

            if (!unitResult.Valid)
                continue;

            var constraintResult = await ValidateAndGetConfigurationConstraint(result, newWorksite, configuration);

            if (!constraintResult.Valid)
                continue;

            // Custom fields are translated before the conflict check, so their warnings are logged
            // even when the configuration is later rejected.
            var customFields = ValidateAndTranslateWorksiteConfigurationCustomFields(result,
                                                                                     newWorksite.Id,
                                                                                     configuration,
                                                                                     configurationCustomFieldSettings).ToList();

            var newConfiguration = new Configuration(configuration.StartDate,
                                                     configuration.EndDate,
                                                     assetResult.Value,
                                                     configuration.Label,
                                                     constraintResult.Value)
            {
                Value = configuration.Value,
                Unit = unitResult.Value,
                CustomFields = customFields
            };

            // Asks conflictsHandler whether the new configuration clashes with other worksite
            // configurations before it is attached to the worksite.
            if (await conflictsHandler.HasConflict(newConfiguration))
            {
                result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configuration.Label}\" cannot be saved due to conflicts with other worksite configurations");
                continue;
            }

            // AddConfiguration enforces the domain rules. The two exception types caught below
            // become per-configuration warnings, and any other exception leaves through
            // Synchronize's catch.
            try
            {
                worksite.AddConfiguration(newConfiguration, false);
            }
            catch (WorksiteBusinessRuleException)
            {
                result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configuration.Label}\" cannot be saved because the start date is after the end date");
            }
            catch (Domain.Exceptions.OverlapValidationException e)
            {
                result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configuration.Label}\" cannot be saved due to the following validation error: \"{e.Message}\"");
            }
        }
    }

    /// <summary>
    /// Asks the authorization checker on every call, so each created or updated worksite triggers
    /// its own checks; nothing is cached here.
    /// </summary>
    private async Task<bool> CurrentUserHasPermission(ProfilePermission permission) => await authorizationChecker.HasProfilePermission(permission);

    private async Task DeleteWorksite(SynchronizationResult result, Worksite existingWorksite)
    {
        // The removal is reported by ExternId, the id known to the calling application.
        await worksiteRepository.Delete(existingWorksite);
        result.AddDeletedWorksitesIds(existingWorksite.ExternId);
    }

    /// <summary>
    /// The stored worksite object is changed in place by validation. It is written back only when
    /// every step passed and at least one value differed, so an unchanged worksite causes no write
    /// and is not listed as updated. Configurations and custom fields are left untouched on update.
    /// </summary>
    private async Task UpdateWorksite(SynchronizationResult result, string applicationName, WorksiteToSynchronized newWorksite, Worksite existingWorksite)
    {
        if (!await CurrentUserHasPermission(WorksitePermissions.WorksiteEdition))
        {
            result.LogWarning(newWorksite.Id, "You are not allowed to update worksites");
            return;
        }

        var updateResult = await ValidateAndTranslateWorksite(result, applicationName, newWorksite, existingWorksite, StatusValidationContext.Update);

        if (!updateResult.Valid)
            return;

        // When validation fails, the in-memory worksite may already hold some new values, but it
        // is not saved.
        if (updateResult.Modified)
        {
            await worksiteRepository.Update(existingWorksite, identityService.CurrentUserId);
            result.AddUpdatedWorksitesIds(existingWorksite.ExternId);
        }
    }

    private async Task<ConfigurationValidationResult<Asset>> ValidateAndGetConfigurationAsset(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
    {
        // Only the asset id is passed, so the lookup uses GetAssetById's default data container; a
        // null answer gives Valid false with a null value.
        var asset = await worksiteReferencesHandler.GetAssetById(configuration.AssetId);

        if (asset is null)
        {
            result.LogWarning(newWorksite.Id, $"The asset with id \"{configuration.AssetId}\" has not been found for the configuration \"{configuration.Label}\"");
            return new(false, null);
        }

        return new(true, asset);
    }

    private async Task<ConfigurationValidationResult<Constraint>> ValidateAndGetConfigurationConstraint(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
    {
        // A constraint is required: an id that resolves to nothing rejects this configuration.
        var constraint = await worksiteReferencesHandler.GetConstraintById(configuration.ConstraintId);

        if (constraint is null)
        {
            result.LogWarning(newWorksite.Id, $"The constraint with id \"{configuration.ConstraintId}\" has not been found for the configuration \"{configuration.Label}\"");
            return new(false, null);
        }

        return new(true, constraint);
    }

    private async Task<ConfigurationValidationResult<Unit>> ValidateAndGetConfigurationUnit(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
    {
        // A unit is optional. No UnitId yields a valid result with a null unit, and only an id
        // that resolves to nothing is rejected.
        Unit unit = null;

        if (configuration.UnitId.HasValue)
        {
            unit = await worksiteReferencesHandler.GetUnitById(configuration.UnitId.Value);

            if (unit is null)
            {
                result.LogWarning(newWorksite.Id, $"The unit with id \"{configuration.UnitId.Value}\" has not been found for the configuration \"{configuration.Label}\"");
                return new(false, null);
            }
        }

        return new(true, unit);
    }

    private ValidateAndTranslateResult ValidateAndSetDates(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        var validationResult = new ValidateAndTranslateResult();

        // Comparing first lets an unchanged pair pass without calling SetDates, so it neither
        // reruns the domain checks nor marks the worksite modified. On a new worksite, SetDates
        // runs only when the incoming dates differ from those the constructor set.
        if (destinationWorksite.StartDate == sourceWorksite.StartDate &&
            destinationWorksite.EndDate == sourceWorksite.EndDate)
        {
            validationResult.Valid = true;
            return validationResult;
        }

        try
        {
            // Either domain exception below leaves Valid and Modified false, and the worksite is
            // rejected.
            destinationWorksite.SetDates(sourceWorksite.StartDate, sourceWorksite.EndDate, false);
            validationResult.Modified = true;
        }
        catch (WorksiteBusinessRuleException)
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because the start date is after the end date");
            return validationResult;
        }
        catch (Domain.Exceptions.OverlapValidationException e)
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved due to the following validation error: \"{e.Message}\"");
            return validationResult;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private ValidateAndTranslateResult ValidateAndSetName(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        var validationResult = new ValidateAndTranslateResult();

        // A blank name rejects the worksite. Otherwise the name is copied only when it differs, so
        // an equal name does not count as a change.
        if (String.IsNullOrWhiteSpace(sourceWorksite.Name))
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite name cannot be null or empty");
            return validationResult;
        }

        if (destinationWorksite.Name != sourceWorksite.Name)
        {
            destinationWorksite.Name = sourceWorksite.Name;
            validationResult.Modified = true;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private async Task<ValidateAndTranslateResult> ValidateAndSetOperator(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        var validationResult = new ValidateAndTranslateResult();

        Operator newOperator = null;

        // The operator is optional: without an OperatorId the worksite's operator is cleared. An
        // id that resolves to nothing rejects the worksite.
        if (sourceWorksite.OperatorId.HasValue)
        {
            newOperator = await worksiteReferencesHandler.GetOperatorById(sourceWorksite.OperatorId.Value);

            if (newOperator is null)
            {
                result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no operator with id \"{sourceWorksite.OperatorId}\" has been found in the referential");
                return validationResult;
            }
        }

        // Compared by Id with null propagation, so two nulls count as equal and clearing an
        // already empty operator is not a change.
        if (destinationWorksite.Operator?.Id != newOperator?.Id)
        {
            destinationWorksite.Operator = newOperator;
            validationResult.Modified = true;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private async Task<ValidateAndTranslateResult> ValidateAndSetReason(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        var validationResult = new ValidateAndTranslateResult();

        Reason newReason = null;

        if (sourceWorksite.ReasonId.HasValue)
        {
            newReason = await worksiteReferencesHandler.GetReasonById(sourceWorksite.ReasonId.Value);

            if (newReason is null)
            {
                result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no reason with id \"{sourceWorksite.ReasonId}\" has been found in the referential");
                return validationResult;
            }
        }

        try
        {
            // Counts as unchanged only when a reason or a custom reason is supplied and both match
            // the stored values. When neither is supplied, SetReason(null, null) always runs and
            // its business rules decide; if it does not throw, the worksite counts as modified.
            var unchanged = (newReason != null || sourceWorksite.CustomReason != null) &&
                            destinationWorksite.Reason?.Id == newReason?.Id &&
                            destinationWorksite.CustomReason == sourceWorksite.CustomReason;

            if (!unchanged)
            {
                destinationWorksite.SetReason(newReason, sourceWorksite.CustomReason);
                validationResult.Modified = true;
            }
        }
        catch (WorksiteBusinessRuleException e)
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved due to the following validation error: \"{e.Message}\"");
            return validationResult;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private async Task<ValidateAndTranslateResult> ValidateAndSetStatus(SynchronizationResult result,
                                                                        WorksiteToSynchronized sourceWorksite,
                                                                        Worksite destinationWorksite,
                                                                        StatusValidationContext statusValidationContext)
    {
        var validationResult = new ValidateAndTranslateResult();

        // A missing StatusId and an unknown one are treated alike: status stays null and the
        // worksite is rejected. In the first case the message shows an empty id.
        Status status = sourceWorksite.StatusId.HasValue
                            ? await worksiteReferencesHandler.GetStatusById(sourceWorksite.StatusId.Value)
                            : null;

        if (status == null)
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no status with id \"{sourceWorksite.StatusId}\" has been found in the referential");
            return validationResult;
        }

        // On creation, ChangeStatus is needed only for a status whose system status is not
        // Provisional. On update, it is needed only when the status Id differs from the stored
        // one.
        if (statusValidationContext == StatusValidationContext.Creation)
        {
            if (status.SystemStatusId != SystemStatus.Provisional &&
                !await CurrentUserHasPermission(WorksitePermissions.ChangeStatus))
            {
                result.LogWarning(sourceWorksite.Id, $"You are not allowed to create a worksite with a system status other than provisional");
                return validationResult;
            }
        }
        else if (destinationWorksite.Status?.Id != status.Id &&
            !await CurrentUserHasPermission(WorksitePermissions.ChangeStatus))
        {
            result.LogWarning(sourceWorksite.Id, $"You are not allowed to change worksite status");
            return validationResult;
        }

        // The status is assigned only when the stored status Id differs from the incoming
        // StatusId, so keeping the same status does not count as a change.
        if (destinationWorksite.Status?.Id != sourceWorksite.StatusId)
        {
            destinationWorksite.Status = status;
            validationResult.Modified = true;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    /// <summary>
    /// Each ValidateAndSet step is evaluated before its result is passed to Then. So all steps run
    /// and log their warnings even after an earlier one failed, and each may alter the destination
    /// worksite. They run in this order: dates, name, operator, reason, status.
    /// </summary>
    private async Task<ValidateAndTranslateResult> ValidateAndTranslateWorksite(SynchronizationResult result,
                                                                                string applicationName,
                                                                                WorksiteToSynchronized sourceWorksite,
                                                                                Worksite destinationWorksite,
                                                                                StatusValidationContext statusValidationContext)
    {
        // Starts as valid. Code and Description have no rule of their own and only set Modified
        // when they differ.
        var validationResult = new ValidateAndTranslateResult{Valid = true};

        if (statusValidationContext == StatusValidationContext.Creation)
        {
            // Only new worksites are marked active; an update leaves IsActive as stored.
            destinationWorksite.IsActive = true;
        }

        // Assigned without setting Modified, so these two values alone never cause an update to be
        // saved.
        destinationWorksite.ExternId = sourceWorksite.Id;
        destinationWorksite.ExternApplication = applicationName;

        if (destinationWorksite.Code != sourceWorksite.Code)
        {
            destinationWorksite.Code = sourceWorksite.Code;
            validationResult.Modified = true;
        }

        if (destinationWorksite.Description != sourceWorksite.Description)
        {
            destinationWorksite.Description = sourceWorksite.Description;
            validationResult.Modified = true;
        }

        var datesAndNameValidationResult = validationResult.Then(ValidateAndSetDates(result, sourceWorksite, destinationWorksite))
                                          .Then(ValidateAndSetName(result, sourceWorksite, destinationWorksite));

        var operatorValidationResult = await ValidateAndSetOperator(result, sourceWorksite, destinationWorksite);

        var datesNameAndOperatorValidationResult = datesAndNameValidationResult.Then(operatorValidationResult);

        var reasonValidationResult = await ValidateAndSetReason(result, sourceWorksite, destinationWorksite);

        var overallValidation = datesNameAndOperatorValidationResult.Then(reasonValidationResult);

        var statusValidationResult = await ValidateAndSetStatus(result, sourceWorksite, destinationWorksite, statusValidationContext);

        return overallValidation.Then(statusValidationResult);
    }

    /// <summary>
    /// This is a lazy iterator, so nothing runs or is logged until the sequence is enumerated, and
    /// a second enumeration would log again. For repeated Ids the first wins. Ids without a setting
    /// are recorded through AddUnknownField and produce no field, and a setting type the factory
    /// cannot build gives a warning.
    /// </summary>
    private IEnumerable<CustomField> ValidateAndTranslateWorksiteCustomFields(SynchronizationResult result,
                                                                              string worksiteId,
                                                                              IEnumerable<CustomFieldInput> customFields,
                                                                              IReadOnlyDictionary<string, CustomFieldSetting> worksiteCustomFieldSettings)
    {
        var processedCustomField = new HashSet<string>();

        foreach (var customField in customFields)
        {
            if (processedCustomField.Contains(customField.Id))
            {
                result.LogWarning(worksiteId, $"The custom field \"{customField.Id}\" has been provided many times. Only the first was saved");
                continue;
            }

            processedCustomField.Add(customField.Id);

            if (!worksiteCustomFieldSettings.TryGetValue(customField.Id, out var setting))
            {
                result.AddUnknownField(worksiteId, customField);
                continue;
            }

            // A null from the factory marks a setting type it cannot build, and that field is
            // skipped rather than failing the worksite.
            var fieldType = CustomFieldTypeFactory.Construct(setting.Type);

            if (fieldType == null)
            {
                result.LogWarning(worksiteId, $"Unable to create custom field \"{customField.Id}\" linked to invalid setting type : \"{setting.Type}\"");
                continue;
            }

            yield return fieldType.ConvertToCustomField(customField, setting);
        }
    }

    /// <summary>
    /// Applies the same rules as the worksite custom field translator to one configuration's
    /// fields, checked against the configuration settings. The configuration is passed to
    /// AddUnknownField and named in warnings.
    /// </summary>
    private IEnumerable<CustomField> ValidateAndTranslateWorksiteConfigurationCustomFields(SynchronizationResult result,
                                                                                           string worksiteId,
                                                                                           WorksiteConfigurationValue configuration,
                                                                                           IReadOnlyDictionary<string, CustomFieldSetting> configurationCustomFieldSettings)
    {
        var processedCustomField = new HashSet<string>();

        foreach (var customField in configuration.CustomFields)
        {
            if (processedCustomField.Contains(customField.Id))
            {
                result.LogWarning(worksiteId, $"The custom field \"{customField.Id}\" for configuration \"{configuration.Label}\" has been provided many times. Only the first was saved");
                continue;
            }

            processedCustomField.Add(customField.Id);

            if (!configurationCustomFieldSettings.TryGetValue(customField.Id, out var setting))
            {
                result.AddUnknownField(worksiteId, configuration, customField);
                continue;
            }

            var fieldType = CustomFieldTypeFactory.Construct(setting.Type);

            if (fieldType == null)
            {
                result.LogWarning(worksiteId, $"Unable to create custom field \"{customField.Id}\" for the configuration \"{configuration.Label}\" linked to invalid setting type : \"{setting.Type}\"");
                continue;
            }

            yield return fieldType.ConvertToCustomField(customField, setting);
        }
    }

    /// <summary>
    /// Selects the rules that differ between the two paths: Creation sets IsActive and restricts
    /// non-Provisional statuses, while Update restricts status changes.
    /// </summary>
    enum StatusValidationContext
    {
        Creation, Update
    }

    /// <summary>
    /// Memoizes reference lookups by id, storing null answers too, so an unknown id is queried from
    /// the repository once and later served as missing from the cache. The caches are never
    /// cleared, so entries persist across Synchronize calls on the same instance.
    /// </summary>
    private sealed class WorksiteReferencesHandler
    {
        private readonly IReasonRepository reasonRepository;
        private readonly IOperatorRepository operatorRepository;
        private readonly IStatusRepository statusRepository;
        private readonly IAssetRepository assetRepository;
        private readonly IUnitRepository unitRepository;
        private readonly IConstraintRepository constraintRepository;

        /// <summary>
        /// One dictionary per reference kind, keyed by that reference's id and filled only by the
        /// matching Get method.
        /// </summary>
        private readonly Dictionary<int, Operator> operatorsCache = new();
        private readonly Dictionary<int, Reason> reasonCache = new();
        private readonly Dictionary<int, Status> statusCache = new();
        private readonly Dictionary<Guid, Asset> assetCache = new();
        private readonly Dictionary<int, Unit> unitCache = new();
        private readonly Dictionary<int, Constraint> constraintCache = new();

        public WorksiteReferencesHandler(IReasonRepository reasonRepository,
                                         IOperatorRepository operatorRepository,
                                         IStatusRepository statusRepository,
                                         IAssetRepository assetRepository,
                                         IUnitRepository unitRepository,
                                         IConstraintRepository constraintRepository)
        {
            this.reasonRepository = reasonRepository;
            this.operatorRepository = operatorRepository;
            this.statusRepository = statusRepository;
            this.assetRepository = assetRepository;
            this.unitRepository = unitRepository;
            this.constraintRepository = constraintRepository;
        }

        public async Task<Operator> GetOperatorById(int operatorId)
        {
            if (!operatorsCache.TryGetValue(operatorId, out var @operator))
            {
                // The repository answer, null included, is stored before being returned, so the
                // next call with this id skips the repository.
                operatorsCache[operatorId] = @operator = await operatorRepository.GetById(operatorId);
            }

            return @operator;
        }

        public async Task<Reason> GetReasonById(int reasonId)
        {
            if (!reasonCache.TryGetValue(reasonId, out var reason))
            {
                reasonCache[reasonId] = reason = await reasonRepository.GetById(reasonId);
            }

            return reason;
        }

        public async Task<Status> GetStatusById(int statusId)
        {
            if (!statusCache.TryGetValue(statusId, out var status))
            {
                statusCache[statusId] = status = await statusRepository.GetById(statusId);
            }

            return status;
        }

        /// <summary>
        /// The cache key is the asset Guid alone. Callers in this class pass only the id, so the
        /// default data container is always used.
        /// </summary>
        public async Task<Asset> GetAssetById(Guid assetId, int dataContainerId = 1)
        {
            if (!assetCache.TryGetValue(assetId, out var asset))
            {
                assetCache[assetId] = asset = await assetRepository.GetById(assetId, dataContainerId);
            }

            return asset;
        }

        public async Task<Unit> GetUnitById(int unitId)
        {
            if (!unitCache.TryGetValue(unitId, out var unit))
            {
                unitCache[unitId] = unit = await unitRepository.GetById(unitId);
            }

            return unit;
        }

        public async Task<Constraint> GetConstraintById(int constraintId)
        {
            if (!constraintCache.TryGetValue(constraintId, out var constraint))
            {
                constraintCache[constraintId] = constraint = await constraintRepository.GetById(constraintId);
            }

            return constraint;
        }
    }
}
