/*
 * One history entry as returned: which field changed, by whom, its old and new values, and when.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksiteHistoriesOutput
{
    public int? Id { get; set; }
    public string? FieldName { get; set; }
    public string? User { get; set; }
    public string? OldValue { get; set; }
    public string? NewValue { get; set; }
    public DateTime ModificationDate { get; set; }
}
