namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// The value of one custom field; the slot used depends on the type of its setting.
/// </summary>
public class CustomField
{
    public CustomField(CustomFieldSetting customFieldSetting, bool? boolean = null, DateTime? dateTime = null, int? number = null, string? text = null)
    {
        CustomFieldSetting = customFieldSetting;
        Boolean = boolean;
        DateTime = dateTime;
        Number = number;
        Text = text;
    }

    public CustomFieldSetting CustomFieldSetting { get; }
    public bool? Boolean { get; }
    public DateTime? DateTime { get; }
    public int? Number { get; }
    public string? Text { get; }
}
