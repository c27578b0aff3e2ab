/*
 * Custom field setting of boolean kind, carrying only the basic order and tab value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class BooleanCustomFieldsSetting : CustomFieldsSetting<BasicCustomFieldsSettingValue>
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.Boolean;
}
