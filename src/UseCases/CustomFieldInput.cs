/*
 * Raw custom field value as received; Id is matched against a setting's Id.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class CustomFieldInput
{
    public string? Id { get; set; }
    public string? Value { get; set; }
}
