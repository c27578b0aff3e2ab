/*
 * Settings bound from the "Worksite" section: rerouting defaults to off, display mode to on, and
 * seed paths to their defaults.
 */
namespace Lordetro.Aquadvanced.Worksites.Application;

public class WorksiteOptions
{
    public const string Key = "Worksite";
    public bool ReroutingIsActive { get; set; }
    public DataSeederOptions DataSeeder { get; set; } = new DataSeederOptions();
    public bool IsWorksiteDisplayMode { get; set; } = true;
}
