/*
 * Wrapper for the conflict list, which starts empty rather than null.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteConflictsOutput
{
    public List<WorksiteConflictOutput> Conflicts { get; set; } = [];
}
