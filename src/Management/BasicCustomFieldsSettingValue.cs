/*
 * Setting value with only the shared order and tab data, nothing extra.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class BasicCustomFieldsSettingValue : CustomFieldsSettingValue;
