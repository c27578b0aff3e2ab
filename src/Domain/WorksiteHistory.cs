namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// One recorded change of one field of a worksite, with the values as text.
/// </summary>
public class WorksiteHistory
{
    public int? Id { get; init; }
    public string FieldName { get; init; } = string.Empty;
    public string? User { get; init; }
    public string? OldValue { get; init; }
    public string? NewValue { get; init; }
    public DateTime ModificationDate { get; init; }
}
