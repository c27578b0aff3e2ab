/*
 * Copies a synchronized source worksite onto a destination Worksite, validating each part and
 * tracking whether anything changed. ValidateAndTranslateWorksite sets identity fields, Code and
 * Description, then runs ValidateOverlap, and returns its result at once if the dates fail.
 * Otherwise dates, name, operator, reason and status are checked and applied in that order, each
 * step building its own ValidateAndTranslateResult merged with Then. Steps log warnings instead of
 * throwing, and every step runs even after an earlier one failed, so a failed step can leave later
 * fields changed on the destination.
 */
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteValidator
{
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;
    private readonly IAuthorizationChecker authorizationChecker;

    public WorksiteValidator(WorksiteReferencesHandler worksiteReferencesHandler, IAuthorizationChecker authorizationChecker)
    {
        this.worksiteReferencesHandler = worksiteReferencesHandler;
        this.authorizationChecker = authorizationChecker;
    }

    public async Task<ValidateAndTranslateResult> ValidateAndTranslateWorksite(SynchronizationResult result, string applicationName, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite, StatusValidationContext statusValidationContext)
    {
        var validationResult = new ValidateAndTranslateResult { Valid = true };

        // Only creation activates the worksite; an update leaves IsActive as it is.
        if (statusValidationContext == StatusValidationContext.Creation)
        {
            destinationWorksite.IsActive = true;
        }

        // ExternId and ExternApplication are overwritten without counting as a modification.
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

        // When the overlap check fails, Code and Description have already been written to the
        // destination even though an invalid result is returned.
        var validateOverlapResult = this.ValidateOverlap(result, sourceWorksite);

        if (!validateOverlapResult.Valid)
        {
            return validateOverlapResult;
        }

        // Then mutates validationResult, so a Modified set by Code or Description survives the
        // chain; the awaited steps run one after another in the order written.
        return validationResult
               .Then(this.ValidateAndSetDates(result, sourceWorksite, destinationWorksite))
               .Then(this.ValidateAndSetName(result, sourceWorksite, destinationWorksite))
               .Then(await this.ValidateAndSetOperator(result, sourceWorksite, destinationWorksite))
               .Then(await this.ValidateAndSetReason(result, sourceWorksite, destinationWorksite))
               .Then(await this.ValidateAndSetStatus(result, sourceWorksite, destinationWorksite, statusValidationContext));
    }

    /// <summary>
    /// Checks only the source dates, never the destination: first the worksite range, then each
    /// configuration's range against the worksite range, stopping at the first rule that throws.
    /// </summary>
    public ValidateAndTranslateResult ValidateOverlap(SynchronizationResult result, WorksiteToSynchronized worksite)
    {
        var validationResult = new ValidateAndTranslateResult();
        validationResult.Modified = false;
        // Valid is only set true after every rule has passed, so both catch branches leave an
        // invalid, unmodified result.
        validationResult.Valid = false;

        try
        {
            new DateRangeValidationRule()
                .Evaluate(worksite.StartDate, worksite.EndDate);
            foreach (WorksiteConfigurationValue configuration in worksite.Configurations)
            {
                new WorksiteConfigurationDateRangeValidationRule()
                    .Evaluate(worksite.StartDate, worksite.EndDate, configuration.StartDate, configuration.EndDate);
            }

            validationResult.Valid = true;
        }
        catch (WorksiteBusinessRuleException)
        {
            // Any WorksiteBusinessRuleException here is reported as a start-after-end error,
            // whatever its own message.
            result.LogWarning(worksite.Id, "The worksite cannot be saved because the start date is after the end date");
        }
        catch (OverlapValidationException e)
        {
            // The overlap exception's message is passed into the warning.
            result.LogWarning(worksite.Id, $"The worksite cannot be saved due to the following validation error: \"{e.Message}\"");
            return validationResult;
        }

        return validationResult;
    }

    public ValidateAndTranslateResult ValidateAndSetDates(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        // Both flags start false, so an exception from SetDates returns an invalid, unmodified
        // result.
        var validationResult = new ValidateAndTranslateResult();

        // Identical start and end dates return Valid true and Modified false without calling
        // SetDates.
        if (destinationWorksite.StartDate == sourceWorksite.StartDate && destinationWorksite.EndDate == sourceWorksite.EndDate)
        {
            validationResult.Valid = true;
            return validationResult;
        }

        try
        {
            destinationWorksite.SetDates(sourceWorksite.StartDate, sourceWorksite.EndDate, true);
            validationResult.Modified = true;
        }
        catch (WorksiteBusinessRuleException)
        {
            // The same fixed start-after-end message as in ValidateOverlap, regardless of the
            // exception's text.
            result.LogWarning(sourceWorksite.Id, "The worksite cannot be saved because the start date is after the end date");
            return validationResult;
        }
        catch (OverlapValidationException e)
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

        // A null, empty or whitespace-only name fails, and the destination keeps its old name.
        if (string.IsNullOrWhiteSpace(sourceWorksite.Name))
        {
            result.LogWarning(sourceWorksite.Id, "The worksite name cannot be null or empty");
            return validationResult;
        }

        // String inequality is ordinal and case-sensitive, so a change in letter case alone counts
        // as a modification.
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

        Operator? sourceOperator = null;

        // With no OperatorId the operator is cleared to null; an id missing from the references
        // fails before the destination is touched.
        if (sourceWorksite.OperatorId.HasValue)
        {
            sourceOperator = await this.worksiteReferencesHandler.GetOperatorById(sourceWorksite.OperatorId.Value);

            if (sourceOperator == null)
            {
                result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no operator with id \"{sourceWorksite.OperatorId}\" has been found in the referential");
                return validationResult;
            }
        }

        // Operators are compared by Id: destination operator 5 with source id 5 stays unchanged,
        // while a source with no id and a destination operator 5 sets it to null and marks a
        // modification.
        if (destinationWorksite.Operator?.Id != sourceOperator?.Id)
        {
            destinationWorksite.Operator = sourceOperator;
            validationResult.Modified = true;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private async Task<ValidateAndTranslateResult> ValidateAndSetReason(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite)
    {
        var validationResult = new ValidateAndTranslateResult();

        Reason? sourceReason = null;

        // An unknown ReasonId fails before SetReason is reached, so the destination's reason is
        // untouched.
        if (sourceWorksite.ReasonId.HasValue)
        {
            sourceReason = await this.worksiteReferencesHandler.GetReasonById(sourceWorksite.ReasonId.Value);

            if (sourceReason == null)
            {
                result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no reason with id \"{sourceWorksite.ReasonId}\" has been found in the referential");
                return validationResult;
            }
        }

        try
        {
            // SetReason runs when the reason id or the custom reason text differ, and also
            // whenever the source gives neither, even if the destination already matches, in which
            // case Modified is set too.
            if ((sourceReason == null && sourceWorksite.CustomReason == null)
                || destinationWorksite.Reason?.Id != sourceReason?.Id
                || destinationWorksite.CustomReason != sourceWorksite.CustomReason)
            {
                destinationWorksite.SetReason(sourceReason, sourceWorksite.CustomReason);
                validationResult.Modified = true;
            }
        }
        catch (WorksiteBusinessRuleException e)
        {
            // The domain exception's message is passed into the warning and the result stays
            // invalid.
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved due to the following validation error: \"{e.Message}\"");
            return validationResult;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    private async Task<ValidateAndTranslateResult> ValidateAndSetStatus(SynchronizationResult result, WorksiteToSynchronized sourceWorksite, Worksite destinationWorksite, StatusValidationContext statusValidationContext)
    {
        var validationResult = new ValidateAndTranslateResult();

        // A missing StatusId and an id not found in the references both end in the same not-found
        // warning, so every worksite needs a status.
        var sourceStatus = sourceWorksite.StatusId.HasValue ? await this.worksiteReferencesHandler.GetStatusById(sourceWorksite.StatusId.Value) : null;

        if (sourceStatus == null)
        {
            result.LogWarning(sourceWorksite.Id, $"The worksite cannot be saved because no status with id \"{sourceWorksite.StatusId}\" has been found in the referential");
            return validationResult;
        }

        // On creation only a status whose system status is Provisional may be used without the
        // ChangeStatus permission; on update any change of status id needs it.
        if (statusValidationContext == StatusValidationContext.Creation)
        {
            if (sourceStatus.SystemStatusId != SystemStatus.Provisional && !await this.CurrentUserHasPermission(WorksitePermissions.ChangeStatus))
            {
                result.LogWarning(sourceWorksite.Id, "You are not allowed to create a worksite with a system status other than provisional");
                return validationResult;
            }
        }
        else if (destinationWorksite.Status?.Id != sourceStatus.Id && !await this.CurrentUserHasPermission(WorksitePermissions.ChangeStatus))
        {
            result.LogWarning(sourceWorksite.Id, "You are not allowed to change worksite status");
            return validationResult;
        }

        // Status is replaced only when the id changes, so keeping the same status leaves Modified
        // false.
        if (destinationWorksite.Status?.Id != sourceWorksite.StatusId)
        {
            destinationWorksite.Status = sourceStatus;
            validationResult.Modified = true;
        }

        validationResult.Valid = true;
        return validationResult;
    }

    /// <summary>
    /// Asks the authorization checker whether the current user's profile holds the given
    /// permission.
    /// </summary>
    private async Task<bool> CurrentUserHasPermission(ProfilePermission permission)
    {
        return await this.authorizationChecker.HasProfilePermission(permission);
    }
}
