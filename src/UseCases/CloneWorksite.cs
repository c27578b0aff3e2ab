/*
 * Copies a worksite into a new one in the same data container. After a permission check, the
 * source is loaded and the initial status is fetched. Clone then builds a fresh Worksite, which
 * the repository creates. The name, and the code when one is set, get a copy suffix. Description,
 * operator, custom fields, active flag, reason, configurations and reroutings are carried over.
 * Dates are kept, while creator, creation time and status come from this call rather than from the
 * source.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Shared;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class CloneWorksite : ICloneWorksite
{
    private readonly IWorksiteRepository worksiteRepository;
    /// <summary>
    /// Supplies the initial status that every copy starts with, whatever status the source had.
    /// </summary>
    private readonly IStatusRepository statusRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;

    public CloneWorksite(IWorksiteRepository worksiteRepository, IStatusRepository statusRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.statusRepository = statusRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
    }

    /// <summary>
    /// The copy starts with the initial status and the given user. The bus message names the
    /// created copy.
    /// </summary>
    public async Task<WorksiteOutput> Execute(Guid worksiteId, string userName, int dataContainerId = 1)
    {
        await authorizationChecker.AssertThatUserCanCloneWorksite();
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);
        var initialStatus = await statusRepository.GetInitialStatus();
        var copy = Clone(worksite, initialStatus, userName, dataContainerId);
        var result = await worksiteRepository.Create(copy, dataContainerId);
        // Nullable Value throws InvalidOperationException if Create returns a worksite whose Id is
        // null.
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: result.Id!.Value));
        return result.ToOutput();
    }

    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }

    private Worksite Clone(Worksite worksite, Status initialStatus, string userName, int dataContainerId)
    {
        // Creation time is ThreadContext.UtcNow at clone time. The start and end dates are copied
        // unchanged from the source.
        var copy = new Worksite(worksite.Name + WorksiteResource.CopySuffix, worksite.StartDate, worksite.EndDate, userName, ThreadContext.UtcNow, initialStatus)
        {
            Code = string.IsNullOrEmpty(worksite.Code) ? string.Empty : worksite.Code + WorksiteResource.CopySuffix,
            Description = worksite.Description,
            Operator = worksite.Operator,
            CustomFields = worksite.CustomFields,
            IsActive = worksite.IsActive
        };

        foreach (var configuration in worksite.Configurations)
        {
            // The Id is reset to Guid.Empty before adding, so the copy does not carry the source
            // configuration's identifier. The object added is the source's own instance, not a new
            // one.
            configuration.Id = Guid.Empty;
            // Configurations are template ones, with no date check, only when dataContainerId is the
            // template container.
            copy.AddConfiguration(configuration, isTemplate: dataContainerId == WorksiteConstants.TemplateDataContainerId);
        }

        foreach (var rerouting in worksite.Reroutings)
        {
            // As with configurations, the source rerouting instance has its Id cleared to
            // Guid.Empty and is then added to the copy.
            rerouting.Id = Guid.Empty;
            copy.AddRerouting(rerouting);
        }

        // The reason is set through SetReason after construction, passing both the source reason
        // and its custom text.
        copy.SetReason(worksite.Reason, worksite.CustomReason);

        return copy;
    }
}
