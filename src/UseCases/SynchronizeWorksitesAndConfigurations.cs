/*
 * Synchronizes one application's worksites and their configurations inside a time window with what
 * the repository holds. Synchronize rounds all dates and rejects bad input. It then splits
 * incoming ids into creations and deletions by comparing them with stored extern ids, and builds
 * or edits domain worksites in memory, with each step gated by profile permissions.
 * SynchronizationResult collects the changes, warnings and errors along the way. Only afterwards,
 * in one transaction, are the changes written, conflicts evaluated against registered constraints
 * and conflicting worksites made inactive; any exception rolls back and is reported as an error
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaVia.Em2s;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Em2s.Application.Web.API.Identity;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class SynchronizeWorksitesAndConfigurations : ISynchronizeWorksitesAndConfigurations
    {
        private readonly IWorksiteRepository worksiteRepository;
        private readonly IAuthorizationChecker authorizationChecker;
        private readonly IIdentityService identityService;
        private readonly IWorksiteConflictsService worksiteConflictsService;
        private readonly IUnitOfWork unitOfWork;
        private readonly WorksiteReferencesHandler worksiteReferencesHandler;

        /// <summary>
        /// Only five dependencies are kept as fields; the eight reference repositories go into one
        /// WorksiteReferencesHandler, which every validator created during a run shares.
        /// </summary>
        public SynchronizeWorksitesAndConfigurations(
            IWorksiteRepository worksiteRepository,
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
            IWorksiteConflictsService worksiteConflictsService,
            IUnitOfWork unitOfWork
        )
        {
            this.worksiteRepository = worksiteRepository;
            this.authorizationChecker = authorizationChecker;
            this.identityService = identityService;
            this.worksiteConflictsService = worksiteConflictsService;
            this.unitOfWork = unitOfWork;

            worksiteReferencesHandler = new WorksiteReferencesHandler(
                worksiteCustomFieldSettingRepository,
                configurationCustomFieldSettingRepository,
                reasonRepository,
                operatorRepository,
                statusRepository,
                assetRepository,
                unitRepository,
                constraintRepository
            );
        }

        public async Task<SynchronizationResult> Synchronize(string applicationName, DateTime start, DateTime end, IReadOnlyCollection<WorksiteToSynchronized> worksites)
        {
            // Rounding comes first. RoundToSecondsDates rewrites the caller's worksite and
            // configuration objects in place, so validation, the configuration comparison and the
            // saved data all see the adjusted dates.
            DateTime startDate = DateTimeHelper.RoundToSeconds(start);
            DateTime endDate = DateTimeHelper.RoundToSeconds(end);
            RoundToSecondsDates(worksites);

            SynchronizationResult result = new SynchronizationResult();

            // A blank application name ends the run before any repository access, and the result
            // carries only this error.
            if (string.IsNullOrWhiteSpace(applicationName))
            {
                result.LogError("Application name cannot be null or empty");
                return result;
            }

            if (!ValidateDates(result, startDate, endDate, worksites))
            {
                return result;
            }

            try
            {
                // Deletion rights are checked once for the whole run. If any stored worksite would
                // be deleted and the user lacks the permission, nothing is created or updated
                // either.
                CalculatedChangesResult modifications = await CalculateChanges(result, applicationName, startDate, endDate, worksites);
                if (modifications.WorksiteIdsToDelete.Count > 0 && !await CurrentUserHasPermission(WorksitePermissions.WorksiteDeletion))
                {
                    result.LogWarning("You are not allowed to delete worksites");
                    return result;
                }

                // This step only changes domain objects and fills the result; nothing reaches the
                // repository until the transaction below.
                await ProcessAddUpdateDelete(applicationName, worksites, result, modifications);

                // Persisting, conflict handling and inactivation share one transaction, so they
                // commit together. ManageConflicts runs after the write and reads the worksites
                // again from the repository.
                using (var transaction = await unitOfWork.BeginTransactionAsync())
                {
                    var synchronizesContext = new SynchronizesContext(identityService.CurrentUserId, result.AddedWorksites, result.UpdatedWorksites, result.DeletedWorksites, result.DeletedConfigurationIds);
                    await worksiteRepository.SynchronizeWorksitesAndConfigurations(synchronizesContext);

                    var conflictImportResult = await ManageConflicts(applicationName, startDate, endDate, result);

                    await worksiteRepository.InactiveWorksitesByExternIds(conflictImportResult.InactiveWorksitesIds);

                    await unitOfWork.CommitTransactionAsync(transaction);
                }
            }
            catch (Exception e)
            {
                unitOfWork.RollbackTransaction();
                result.ClearChanges();
                result.LogError($"Synchronization failed due to the following error : \"{e.Message}\"");
            }

            return result;
        }

        /// <summary>
        /// Mutates the incoming objects, so callers see the rounded dates after the call.
        /// Configurations are rounded too, because ConfigurationsComparer compares their dates
        /// exactly.
        /// </summary>
        private static void RoundToSecondsDates(IReadOnlyCollection<WorksiteToSynchronized> worksites)
        {
            foreach (var worksite in worksites)
            {
                worksite.StartDate = DateTimeHelper.RoundToSeconds(worksite.StartDate);
                worksite.EndDate = DateTimeHelper.RoundToSeconds(worksite.EndDate);
                foreach (var configuration in worksite.Configurations)
                {
                    configuration.StartDate = DateTimeHelper.RoundToSeconds(configuration.StartDate);
                    configuration.EndDate = DateTimeHelper.RoundToSeconds(configuration.EndDate);
                }
            }
        }

        /// <summary>
        /// Equal start and end dates pass. Worksites must fit inside the window as a whole: with a
        /// window of 08:00 to 18:00 and worksites at 09:00 to 12:00 and 10:00 to 19:00, the latest
        /// end of 19:00 exceeds 18:00, and the entire synchronization is rejected, not just that
        /// one worksite. Worksites with a blank id count here too.
        /// </summary>
        private bool ValidateDates(SynchronizationResult result, DateTime startDate, DateTime endDate, IReadOnlyCollection<WorksiteToSynchronized> worksites)
        {
            if (startDate > endDate)
            {
                result.LogError("The start date cannot be after the end date");
                return false;
            }

            // An empty list skips the interval check, so an empty synchronization passes and later
            // marks every stored worksite in the window for deletion.
            if (worksites.Any())
            {
                DateTime synchronizationMinDate = worksites.Select(x => x.StartDate).Min(x => x);
                DateTime synchronizationMaxDate = worksites.Select(x => x.EndDate).Max(x => x);

                if (synchronizationMinDate < startDate || synchronizationMaxDate > endDate)
                {
                    result.LogError("The worksites dates are not in the synchronization interval");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Blank ids are ignored, and duplicates keep their first occurrence. Matching uses exact
        /// ordinal string comparison, the default for a HashSet of strings. Example: stored {A, B}
        /// and incoming {B, C} give create {C} and delete {A}. B, present in both, is in neither
        /// set and is later treated as an update.
        /// </summary>
        private async Task<CalculatedChangesResult> CalculateChanges(SynchronizationResult result, string applicationName, DateTime startDate, DateTime endDate, IReadOnlyCollection<WorksiteToSynchronized> worksites)
        {
            List<Domain.Worksite> existingWorksites = (await worksiteRepository.GetApplicationWorksites(applicationName, startDate, endDate)).ToList();
            var worksitesInFile = worksites.Where(ws => !string.IsNullOrWhiteSpace(ws.Id)).GroupBy(ws => ws.Id).ToDictionary(ws => ws.Key, ws => ws.First());

            HashSet<string> existingWorksitesExternIds = new HashSet<string>(existingWorksites.Select(x => x.ExternId));
            HashSet<string> worksiteInFileIds = new HashSet<string>(worksitesInFile.Keys);

            HashSet<string> worksiteIdsToCreate = new HashSet<string>(worksiteInFileIds.Except(existingWorksitesExternIds));
            HashSet<string> worksiteIdsToDelete = new HashSet<string>(existingWorksitesExternIds.Except(worksiteInFileIds));
            return new CalculatedChangesResult(existingWorksites, worksiteIdsToCreate, worksiteIdsToDelete);
        }

        /// <summary>
        /// Stored worksites are keyed by ExternId. Two stored worksites with the same ExternId make
        /// ToDictionary throw, and the whole run then fails through the catch in Synchronize.
        /// </summary>
        private async Task ProcessAddUpdateDelete(string applicationName, IReadOnlyCollection<WorksiteToSynchronized> worksites, SynchronizationResult result, CalculatedChangesResult calculateModificationsResult)
        {
            Dictionary<string, Domain.Worksite> existingWorksites = calculateModificationsResult.ExistingWorksites.ToDictionary(ws => ws.ExternId, ws => ws);
            HashSet<string> processedWorksiteIds = new HashSet<string>();

            for (int i = 0; i < worksites.Count; i++)
            {
                var worksite = worksites.ElementAt(i);
                if (string.IsNullOrWhiteSpace(worksite.Id))
                {
                    result.LogWarning($"The worksite at index \"{i}\" cannot be saved because its id is null or empty");
                    continue;
                }
                // Later duplicates are skipped with a warning, consistent with CalculateChanges
                // keeping the first occurrence of each id.
                if (processedWorksiteIds.Contains(worksite.Id))
                {
                    result.LogWarning(worksite.Id, "The worksite has been provided many times. Only the first one was saved");
                    continue;
                }
                processedWorksiteIds.Add(worksite.Id);

                // Any non-blank id that is not in the create set must belong to a stored worksite,
                // since the create set is the incoming ids minus the stored ones; the dictionary
                // lookup therefore finds it.
                if (calculateModificationsResult.WorksiteIdsToCreate.Contains(worksite.Id))
                {
                    await CreateWorksite(result, new SynchronizeCreateContext(applicationName, worksite));
                }
                else
                {
                    await UpdateWorksite(result, new SynchronizeUpdateContext(applicationName, worksite, existingWorksites[worksite.Id]));
                }
            }

            // Deletions need no per-worksite check here, because the run-wide deletion permission
            // was already verified in Synchronize.
            foreach (string externId in calculateModificationsResult.WorksiteIdsToDelete)
            {
                result.AddDeletedWorksites(existingWorksites[externId]);
            }
        }

        /// <summary>
        /// Needs WorksiteEdition. The new domain worksite is stamped with the current user and
        /// ThreadContext.UtcNow and then filled by WorksiteValidator. If validation fails, nothing
        /// is added to the result.
        /// </summary>
        private async Task CreateWorksite(SynchronizationResult result, SynchronizeCreateContext context)
        {
            if (!await CurrentUserHasPermission(WorksitePermissions.WorksiteEdition))
            {
                result.LogWarning(context.NewWorksite.Id, "You are not allowed to create worksites");
                return;
            }

            Domain.Worksite worksite = new Domain.Worksite(identityService.CurrentUserId, ThreadContext.UtcNow);
            ValidateAndTranslateResult validationResult = await new WorksiteValidator(worksiteReferencesHandler, authorizationChecker)
                .ValidateAndTranslateWorksite(result, context.ApplicationName, context.NewWorksite, worksite, StatusValidationContext.Creation);
            if (!validationResult.Valid)
            {
                return;
            }

            // Unlike an update, missing configuration rights only drop the configurations. The
            // worksite is still created, with its custom fields but without configurations.
            if (!await CurrentUserHasPermission(WorksitePermissions.ConfigurationEditionDeletion))
            {
                result.LogWarning(context.NewWorksite.Id, "You are not allowed to edit worksites configuration");
            }
            else
            {
                await CreateOrUpdateWorksiteConfiguration(result, context.NewWorksite, worksite);
            }

            worksite.CustomFields = await new WorksiteCustomFieldsValidator(worksiteReferencesHandler)
                .ValidateAndTranslateWorksiteCustomFields(result, context.NewWorksite.Id, context.NewWorksite.CustomFields);

            result.AddAddedWorksites(worksite);
        }

        /// <summary>
        /// Each incoming configuration is checked for asset, then unit, then constraint, and the
        /// first failure skips it without running the later validators. Only configurations that
        /// pass are compared with the worksite's current ones, so a stored configuration whose
        /// incoming twin failed validation ends up deleted. Returns the comparison's HasChanged,
        /// which stays true even when every addition below is rejected.
        /// </summary>
        private async Task<bool> CreateOrUpdateWorksiteConfiguration(SynchronizationResult result, WorksiteToSynchronized newWorksite, Domain.Worksite worksite)
        {
            // A null configuration collection counts as empty, so every valid incoming
            // configuration becomes an addition.
            IEnumerable<Domain.Configuration> existingConfigurations = worksite.Configurations ?? Enumerable.Empty<Configuration>();
            List<Configuration> newConfigurations = new List<Configuration>();

            foreach (var configuration in newWorksite.Configurations)
            {
                ConfigurationValidationResult<Asset> assetResult = await new AssetValidator(worksiteReferencesHandler).ValidateAndGetConfigurationAsset(result, newWorksite, configuration);
                if (!assetResult.Valid) continue;

                ConfigurationValidationResult<Unit> unitResult = await new UnitValidator(worksiteReferencesHandler).ValidateAndGetConfigurationUnit(result, newWorksite, configuration);
                if (!unitResult.Valid) continue;

                ConfigurationValidationResult<Constraint> constraintResult = await new ConstraintValidator(worksiteReferencesHandler).ValidateAndGetConfigurationConstraint(result, newWorksite, configuration);
                if (!constraintResult.Valid) continue;

                List<CustomField> configurationCustomFields = await new ConfigurationCustomFieldsValidator(worksiteReferencesHandler)
                    .ValidateAndTranslateWorksiteConfigurationCustomFields(result, newWorksite.Id, configuration);

                Domain.Configuration configurationToAdd = new Domain.Configuration(configuration.StartDate, configuration.EndDate, assetResult.Value, configuration.Label, constraintResult.Value)
                {
                    Value = configuration.Value,
                    Unit = unitResult.Value,
                    CustomFields = configurationCustomFields
                };
                newConfigurations.Add(configurationToAdd);
            }

            ConfigurationsComparer configurationsComparer = new ConfigurationsComparer(newConfigurations, existingConfigurations.ToList());
            CompareConfigurationResult comparisonResult = configurationsComparer.Build();

            foreach (Domain.Configuration configurationToAdd in comparisonResult.ConfigurationsToAdd)
            {
                // Each addition is tried on its own. A rejected configuration is logged as a
                // warning, and the remaining ones are still added.
                try
                {
                    worksite.AddConfiguration(configurationToAdd, false);
                }
                catch (WorksiteBusinessRuleException)
                {
                    result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configurationToAdd.Label}\" cannot be saved because the start date is after the end date");
                }
                catch (OverlapValidationException overlapValidationException)
                {
                    result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configurationToAdd.Label}\" cannot be saved due to the following validation error: \"{overlapValidationException.Message}\"");
                }
            }

            foreach (Domain.Configuration configurationToDelete in comparisonResult.ConfigurationsToDelete)
            {
                try
                {
                    // Nullable Value throws InvalidOperationException when Id is null, so a stored
                    // configuration without an id gets the same warning as an
                    // InvalidOperationException from DeleteConfiguration. Only successful
                    // deletions are recorded in the result.
                    worksite.DeleteConfiguration(configurationToDelete.Id!.Value);
                    result.AddConfigurationAsDeleted(configurationToDelete);
                }
                catch (InvalidOperationException)
                {
                    result.LogWarning(newWorksite.Id, $"The worksite configuration \"{configurationToDelete.Label}\" cannot be deleted is not found.");
                }
            }

            return comparisonResult.HasChanged;
        }

        /// <summary>
        /// Needs WorksiteEdition. The stored worksite is then validated against the incoming one in
        /// Update mode.
        /// </summary>
        private async Task UpdateWorksite(SynchronizationResult result, SynchronizeUpdateContext context)
        {
            if (!await CurrentUserHasPermission(WorksitePermissions.WorksiteEdition))
            {
                result.LogWarning(context.NewWorksite.Id, "You are not allowed to update worksites");
                return;
            }

            ValidateAndTranslateResult validationResult = await new WorksiteValidator(worksiteReferencesHandler, authorizationChecker)
                .ValidateAndTranslateWorksite(result, context.ApplicationName, context.NewWorksite, context.ExistingWorksite, StatusValidationContext.Update);
            if (!validationResult.Valid)
            {
                return;
            }

            // Here, missing configuration rights end the whole update. Custom fields are not
            // applied, and the worksite is not reported as updated even if validation reported a
            // modification.
            if (!await CurrentUserHasPermission(WorksitePermissions.ConfigurationEditionDeletion))
            {
                result.LogWarning(context.NewWorksite.Id, "You are not allowed to edit worksites configuration");
                return;
            }

            bool configurationsHasChanged = await CreateOrUpdateWorksiteConfiguration(result, context.NewWorksite, context.ExistingWorksite);

            CustomFieldValidationResult<List<CustomField>> customDataValidationResult = await new WorksiteCustomFieldsValidator(worksiteReferencesHandler)
                .ValidateAndTranslateWorksiteCustomFields(
                    result,
                    context.NewWorksite.Id,
                    context.ExistingWorksite.CustomFields,
                    context.NewWorksite.CustomFields
                );
            // Custom fields are replaced only when the validator reports a change; otherwise the
            // stored list is left untouched.
            if (customDataValidationResult.Modified)
            {
                context.ExistingWorksite.CustomFields = customDataValidationResult.Value;
            }

            // A worksite is passed to the repository as updated only if its fields, configurations
            // or custom fields changed. An untouched worksite is left out of UpdatedWorksites.
            if (validationResult.Modified || configurationsHasChanged || customDataValidationResult.Modified)
            {
                result.AddUpdatedWorksites(context.ExistingWorksite);
            }
        }

        /// <summary>
        /// Reloads the application's worksites and the registered constraints in the window. It
        /// hands them, together with the ids added and updated in this run, to the conflict
        /// service, then records the ids the service marks inactive in the result. Synchronize then
        /// inactivates those worksites before committing.
        /// </summary>
        private async Task<ConflictImportResult> ManageConflicts(string applicationName, DateTime startDate, DateTime endDate, SynchronizationResult result)
        {
            List<RegisteredConstraint> registeredConstraints = await worksiteRepository.GetRegisteredConstraints(startDate, endDate, WorksiteConstants.DefaultDataContainerId);
            IEnumerable<Domain.Worksite> activeWorksites = await worksiteRepository.GetApplicationWorksites(applicationName, startDate, endDate);

            ConflictImportContext context = new ConflictImportContext(startDate, endDate, registeredConstraints, result.AddedWorksitesIds, result.UpdatedWorksitesIds, activeWorksites);
            var conflictImportResult = worksiteConflictsService.ManageConflictsOnSynchronize(context);
            result.AddInactiveWorksites(conflictImportResult.InactiveWorksitesIds);

            return conflictImportResult;
        }

        private async Task<bool> CurrentUserHasPermission(ProfilePermission permission)
        {
            return await authorizationChecker.HasProfilePermission(permission);
        }
    }
}
