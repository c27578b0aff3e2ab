/*
 * Custom field setting of input kind, whose value adds placeholder text to order and tab.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class InputCustomFieldsSetting : CustomFieldsSetting<InputCustomFieldsSettingValue>
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.Input;
}
