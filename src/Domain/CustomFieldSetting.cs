namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// The definition of a custom field: its type name and its display options as JSON.
/// </summary>
public class CustomFieldSetting
{
    public CustomFieldSetting(string id, string label, string type, string? value)
    {
        Id = id;
        Label = label;
        Type = type;
        Value = value;
    }

    public string Id { get; }
    public string Label { get; }
    public string Type { get; }
    public string? Value { get; }
    public int? Size { get; init; }
}
