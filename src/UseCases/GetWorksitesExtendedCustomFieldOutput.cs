/*
 * Output for one custom field setting, with a null Value when no value is set.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesExtendedCustomFieldOutput
{
    public string Id { get; set; } = null!;
    public string Type { get; set; } = null!;
    public string Label { get; set; } = null!;
    public object? Value { get; set; }
}
