/*
 * Maps a domain worksite to WorksiteOutput, reducing references to ids and mapping nested
 * collections through their own ToOutput extensions.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class WorksiteOutputMapping
{
    public static WorksiteOutput ToOutput(this Domain.Worksite worksite)
    {
        // Missing ids fall back: no worksite id gives Guid.Empty, a status without an id gives 0,
        // and a missing reason or operator gives a null id.
        return new WorksiteOutput
        {
            Id = worksite.Id ?? Guid.Empty,
            Name = worksite.Name,
            Code = worksite.Code,
            ReasonId = worksite.Reason?.Id,
            StatusId = worksite.Status.Id.GetValueOrDefault(),
            OperatorId = worksite.Operator?.Id,
            CustomReason = worksite.CustomReason,
            Description = worksite.Description,
            StartDate = worksite.StartDate,
            EndDate = worksite.EndDate,
            Configurations = worksite.Configurations.ToOutput().ToList(),
            Reroutings = worksite.Reroutings.ToOutput().ToList(),
            CustomFields = worksite.CustomFields.ToOutput(),
            ExternApplication = worksite.ExternApplication,
            ExternId = worksite.ExternId,
            IsActive = worksite.IsActive,
        };
    }
}
