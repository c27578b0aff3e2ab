/*
 * Custom field setting of list kind, whose value type is ListCustomFieldsSettingValue.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class ListCustomFieldsSetting : CustomFieldsSetting<ListCustomFieldsSettingValue>
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.List;
}
