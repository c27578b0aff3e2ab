/*
 * Custom field as returned, with its setting Id, type name and typed value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class CustomFieldOutput
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public object? Value { get; set; }
}
