/*
 * Applies a user's edits to an existing worksite. Execute checks the update permission, resolves
 * status, reason and operator from their ids, and loads the custom field settings and the
 * worksite. It then refuses forbidden edits to externally sourced worksites, requires the status
 * permission when the status changes, copies the input onto the worksite, checks blocking
 * conflicts when the worksite is active, saves, and emits an update message on the bus. Any failed
 * check throws before anything is saved.
 */
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class UpdateWorksite : IUpdateWorksite
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IStatusRepository statusRepository;
    private readonly IReasonRepository reasonRepository;
    private readonly IOperatorRepository operatorRepository;
    private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;
    private readonly ConflictsHandler conflictsHandler;

    public UpdateWorksite(
        IWorksiteRepository worksiteRepository,
        IStatusRepository statusRepository,
        IReasonRepository reasonRepository,
        IOperatorRepository operatorRepository,
        IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
        IAuthorizationChecker authorizationChecker,
        IWorksitesBusService worksitesBusService,
        IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        this.statusRepository = statusRepository;
        this.reasonRepository = reasonRepository;
        this.operatorRepository = operatorRepository;
        this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
        // The conflicts handler is built here and reuses the same worksite repository as this
        // class.
        this.conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }

    public async Task Execute(Guid worksiteId, UpdateWorksiteInput updateWorksiteInput, string userName, int dataContainerId = 1)
    {
        // Runs before any lookup, so a caller without the update permission triggers no reads.
        await authorizationChecker.AssertThatUserCanUpdateWorksite();
        var worksiteHandler = new WorksiteHandler(reasonRepository, operatorRepository, statusRepository);
        // StatusId is always resolved; reason and operator are resolved only when their ids are
        // given and are otherwise null, which Update then writes onto the worksite.
        var status = await worksiteHandler.GetStatusById(updateWorksiteInput.StatusId);
        var reason = updateWorksiteInput.ReasonId != null
            ? await worksiteHandler.GetReasonById(updateWorksiteInput.ReasonId.Value)
            : null;
        var @operator = updateWorksiteInput.OperatorId != null
            ? await worksiteHandler.GetOperatorById(updateWorksiteInput.OperatorId.Value)
            : null;

        var worksiteCustomFieldsSettings = await worksiteCustomFieldSettingRepository.Get();
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);

        // Example: an external worksite whose input differs only in Code, IsActive or custom
        // fields passes, since those are not compared; a changed Name throws.
        if (!string.IsNullOrWhiteSpace(worksite.ExternApplication) && CannotUpdateWorksiteFromExternalApplication(updateWorksiteInput, worksite))
        {
            throw new ForbiddenToUpdateExternalWorksiteException();
        }

        // Must run before Update overwrites Status; afterwards both ids would be equal and the
        // check would never fire.
        if (worksite.Status.Id != status.Id)
        {
            await authorizationChecker.AssertThatUserCanChangeStatus();
        }

        Update(worksite, updateWorksiteInput, status, reason, @operator, worksiteCustomFieldsSettings.ToList());

        // IsActive is read after Update, so it reflects the input: deactivating skips the conflict
        // check and activating triggers it.
        if (worksite.IsActive)
        {
            await conflictsHandler.AssertWorksiteHasNoBlockingConflicts(worksite, dataContainerId);
        }

        // Emit runs only after the awaited save completes, so a failed save sends no message.
        await worksiteRepository.Update(worksite, userName, dataContainerId);
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId, worksiteId));
    }

    /// <summary>
    /// True when any compared field differs. Operator, reason and status are compared by id; a null
    /// operator matches a null OperatorId, since null != null is false.
    /// </summary>
    private static bool CannotUpdateWorksiteFromExternalApplication(UpdateWorksiteInput updateWorksiteInput, Worksite worksite)
    {
        return worksite.StartDate != updateWorksiteInput.StartDate
               || worksite.EndDate != updateWorksiteInput.EndDate
               || worksite.Description != updateWorksiteInput.Description
               || worksite.Name != updateWorksiteInput.Name
               || worksite.Operator?.Id != updateWorksiteInput.OperatorId
               || worksite.Reason?.Id != updateWorksiteInput.ReasonId
               || worksite.CustomReason != updateWorksiteInput.CustomReason
               || worksite.Status?.Id != updateWorksiteInput.StatusId;
    }

    /// <summary>
    /// Turns a null result from the repository into NotFoundException naming the id.
    /// </summary>
    private async Task<Worksite> GetWorksiteById(Guid worksiteId,
        int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId)
               ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }

    /// <summary>
    /// Overwrites every editable field from the input: a null operator or reason clears it, dates
    /// go through SetDates with withNow false, and custom fields are rebuilt from the input and
    /// settings, replacing the previous set.
    /// </summary>
    private void Update(
        Worksite worksite,
        UpdateWorksiteInput updateWorksiteInput,
        Status status,
        Reason reason,
        Operator @operator,
        List<CustomFieldSetting> worksiteCustomFieldsSettings)
    {
        worksite.Name = updateWorksiteInput.Name;
        worksite.Code = updateWorksiteInput.Code;
        worksite.Description = updateWorksiteInput.Description;
        worksite.Status = status;
        worksite.Operator = @operator;
        worksite.IsActive = updateWorksiteInput.IsActive;
        worksite.SetReason(reason, updateWorksiteInput.CustomReason);
        worksite.SetDates(updateWorksiteInput.StartDate, updateWorksiteInput.EndDate, withNow: false);
        worksite.CustomFields = new CustomFieldsBuilder(updateWorksiteInput.CustomFields, worksiteCustomFieldsSettings).Build();
    }
}
