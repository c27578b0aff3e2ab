/*
 * One conflict between a configuration of the requested worksite and a registered constraint of
 * another worksite, with ids carried as strings.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class WorksiteConflictOutput
{
    public string? ConflictWorksiteId { get; set; }
    public string? ConflictWorksiteName { get; set; }
    public bool ConflictWorksiteIsActive { get; set; }
    public string? ConfigurationId { get; set; }
    public string? WorksiteId { get; set; }
    public bool BlockingConflict { get; set; }
}
