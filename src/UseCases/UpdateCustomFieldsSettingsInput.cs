/*
 * Custom field setting as received for update; its string Id is the key for duplicate filtering.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class UpdateCustomFieldsSettingsInput : IReferentialData<string>
{
    public string? Id { get; set; }
    public string? Label { get; set; }
    public string? Type { get; set; }
    public int? Size { get; set; }
    public string? Value { get; set; }
}
