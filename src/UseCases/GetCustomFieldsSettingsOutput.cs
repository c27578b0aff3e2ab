/*
 * Custom field setting as returned; shared by the configuration and worksite setting queries.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetCustomFieldsSettingsOutput
{
    public string? Id { get; set; }
    public string? Label { get; set; }
    public string? Type { get; set; }
    public int? Size { get; set; }
    public string? Value { get; set; }
}
