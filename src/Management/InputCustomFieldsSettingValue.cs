/*
 * Setting value for input fields, adding placeholder text to order and tab data.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class InputCustomFieldsSettingValue : CustomFieldsSettingValue
{
    public string PlaceHolder { get; init; }
}
