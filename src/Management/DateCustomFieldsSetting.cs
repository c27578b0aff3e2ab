/*
 * Custom field setting of date kind, using only the basic order and tab value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class DateCustomFieldsSetting : CustomFieldsSetting<BasicCustomFieldsSettingValue>
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.Date;
}
