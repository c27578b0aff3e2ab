/*
 * Lists worksites for a date window. It rejects a start after the end, then loads the worksites
 * for the window and data container, all statuses, and the conflicted constraints found by
 * ConflictsHandler. Each worksite is mapped eagerly to an output record. The record carries its
 * configurations filtered to the same window, a status history built from the loaded statuses, and
 * a conflict status derived from the shared conflict list.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using System.Text.Json;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesOutput
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string? Code { get; set; }
    public string? Operator { get; set; }
    public int? OperatorId { get; set; }
    public string? Reason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string? Description { get; set; }
    public IEnumerable<GetWorksitesConfigurationsOutput> Configurations { get; set; }
    public IEnumerable<GetWorksitesStatusHistoryOutput> StatusHistory { get; set; }
    public string? ExternApplication { get; set; }
    public string? ExternId { get; set; }
    public bool IsActive { get; set; }
    public WorksiteConflictStatus ConflictStatus { get; set; }
    public GetWorksitesOutput() { }
}

internal static class GetWorksitesOutputMapping
{
    public static GetWorksitesOutput ToOutputGetWorksites(this Worksite worksite, DateTime startDate, DateTime endDate, IList<Status> existingStatus, IEnumerable<ConflictedConstraint>? conflictedConstraints)
    {
        return new GetWorksitesOutput
        {
            Id = worksite.Id ?? Guid.Empty,
            Name = worksite.Name,
            Code = worksite.Code,
            Operator = worksite.Operator?.Label,
            OperatorId = worksite.Operator?.Id,
            Reason = worksite.Reason != null ? worksite.Reason.Label : worksite.CustomReason,
            StartDate = worksite.StartDate,
            EndDate = worksite.EndDate,
            Description = worksite.Description,
            Configurations = worksite.Configurations.ToOutputWorksitesConfigurations(startDate, endDate).ToList(),
            StatusHistory = new GetWorksitesStatusHistoryOutputBuilder(worksite, existingStatus).Build(),
            ExternApplication = worksite.ExternApplication,
            IsActive = worksite.IsActive,
            ExternId = worksite.ExternId,
            ConflictStatus = new GetWorksitesConflictOutputBuilder(worksite, conflictedConstraints).Build()
        };
    }

    public static IEnumerable<GetWorksitesOutput> ToOutputGetWorksites(this IEnumerable<Worksite> worksites, DateTime startDate, DateTime endDate, IList<Status> existingStatus, IEnumerable<ConflictedConstraint> conflictedConstraints)
    {
        // ToList runs every mapping now instead of on each enumeration.
        return worksites.Select(w => w.ToOutputGetWorksites(startDate, endDate, existingStatus, conflictedConstraints)).ToList();
    }
}

internal class GetWorksites : IGetWorksites
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IStatusRepository statusRepository;
    private readonly ConflictsHandler conflictsHandler;

    public GetWorksites(IWorksiteRepository worksiteRepository, IStatusRepository statusRepository, IWorksiteConflictsService worksiteConflictsService)
    {
        this.worksiteRepository = worksiteRepository;
        this.statusRepository = statusRepository;
        // The handler is created here rather than injected, and it shares this use case's worksite
        // repository.
        this.conflictsHandler = new ConflictsHandler(worksiteRepository, worksiteConflictsService);
    }

    public async Task<IEnumerable<GetWorksitesOutput>> Execute(DateTime startDate, DateTime endDate, int dataContainerId = 1)
    {
        // Equal start and end dates are accepted. Only a start strictly after the end throws.
        if (startDate > endDate)
        {
            throw new DateRangeException($"The startDate is greater than the endDate");
        }

        IEnumerable<Domain.Worksite> worksites = await worksiteRepository.GetWorksites(startDate, endDate, dataContainerId);
        IEnumerable<Status> statusList = await statusRepository.GetStatus();
        IEnumerable<ConflictedConstraint> conflictedConstraints = await conflictsHandler.GetConflicts(worksites, startDate, endDate, dataContainerId);

        // The spread copies the statuses into a list, because the mapping takes an IList.
        return worksites.ToOutputGetWorksites(startDate, endDate, [.. statusList], conflictedConstraints);
    }
}
