/*
 * Custom field setting of date-with-hours kind, using only basic order and tab value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class DateHoursCustomFieldsSetting : CustomFieldsSetting<BasicCustomFieldsSettingValue>
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.DateHours;
}
