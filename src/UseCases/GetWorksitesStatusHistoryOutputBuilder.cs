/*
 * Rebuilds the timeline of a worksite's status from its "Status" history rows, matching each
 * recorded label to a known Status to get its ids. Rows are sorted by modification date. The first
 * period starts at creation with the first row's old value, and each later row closes the previous
 * period and opens a new one. With no rows, the current status is reported as a single open period
 * starting at creation. Results come back newest first.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class GetWorksitesStatusHistoryOutputBuilder
{
    private readonly Domain.Worksite worksite;
    private readonly IList<Status> existingStatus;
    /// <summary>
    /// Filled by Build, so a second call would append again; one builder serves one Build.
    /// </summary>
    private readonly IList<GetWorksitesStatusHistoryOutput> statusHistoriesOutputs;

    public GetWorksitesStatusHistoryOutputBuilder(Domain.Worksite worksite, IList<Status> existingStatus)
    {
        this.worksite = worksite;
        this.existingStatus = existingStatus;
        statusHistoriesOutputs = new List<GetWorksitesStatusHistoryOutput>();
    }

    public IEnumerable<GetWorksitesStatusHistoryOutput> Build()
    {
        // Example: rows A→B at t1 and B→C at t2 give A from creation to t1, B from t1 to t2, and C
        // from t2 with no end, returned as C, B, A.
        var statusHistories = worksite.Histories.Where(h => h.FieldName == "Status").OrderBy(h => h.ModificationDate).ToList();
        if (!statusHistories.Any())
        {
            AddOutputForCurrentWorksiteStatus();
            return statusHistoriesOutputs;
        }

        AddOutputForFirstWorksiteStatus(statusHistories);
        AddOutputsForNextWorksiteStatus(statusHistories);


        return statusHistoriesOutputs.OrderByDescending(s => s.StartDate);
    }

    private void AddOutputForCurrentWorksiteStatus()
    {
        var statusOutput = new GetWorksitesStatusHistoryOutput
        {
            Id = worksite.Status.Id!.Value,
            SystemStatusId = worksite.Status.SystemStatusId,
            Label = worksite.Status.Label,
            StartDate = worksite.CreationDate,
            EndDate = null,
            User = worksite.CreationUser
        };

        statusHistoriesOutputs.Add(statusOutput);
    }

    private void AddOutputForFirstWorksiteStatus(IEnumerable<WorksiteHistory> statusHistories)
    {
        var firstStatusHistory = statusHistories.First();
        // First throws InvalidOperationException when no existing status has the old value's
        // label.
        var firstStatus = existingStatus.First(f => f.Label == firstStatusHistory.OldValue);
        var statusOutput = new GetWorksitesStatusHistoryOutput
        {
            Id = firstStatus.Id!.Value,
            SystemStatusId = firstStatus!.SystemStatusId,
            Label = firstStatus!.Label,
            StartDate = worksite.CreationDate,
            EndDate = null,
            User = worksite.CreationUser
        };

        statusHistoriesOutputs.Add(statusOutput);
    }

    private void AddOutputsForNextWorksiteStatus(IEnumerable<WorksiteHistory> statusHistories)
    {
        foreach (var statusHistory in statusHistories)
        {
            // Runs before the new entry is added, so Last is the period this row ends; the
            // first-status entry guarantees the list is not empty here.
            UpdateEndDateOfPreviousOutputWithNextStatusDate(statusHistory);

            var status = existingStatus.First(f => f.Label == statusHistory.NewValue);
            var statusOutput = new GetWorksitesStatusHistoryOutput
            {
                Id = status!.Id!.Value,
                SystemStatusId = status.SystemStatusId,
                Label = status.Label,
                StartDate = statusHistory.ModificationDate,
                EndDate = null,
                User = statusHistory.User
            };

            statusHistoriesOutputs.Add(statusOutput);
        }
    }

    private void UpdateEndDateOfPreviousOutputWithNextStatusDate(WorksiteHistory statusHistory)
    {
        var previousStatus = statusHistoriesOutputs.Last();
        previousStatus.EndDate = statusHistory.ModificationDate;
    }
}
