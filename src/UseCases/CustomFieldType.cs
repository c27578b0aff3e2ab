/*
 * Base for each custom field kind: converts raw input into a CustomField and reads its stored
 * value back, either raw or as a string.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public abstract class CustomFieldType
{
    public abstract CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting);
    public abstract object GetValue(CustomField customField);
    public abstract string GetValueFormatted(CustomField customField);
}
