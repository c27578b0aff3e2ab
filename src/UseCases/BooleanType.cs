/*
 * Handles boolean custom fields. Input text is parsed into a bool and stored on a CustomField,
 * then read back either as the raw value or as its string form.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class BooleanType : CustomFieldType
{
    public override CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting)
    {
        // bool.TryParse accepts only "true" or "false", ignoring case and surrounding whitespace;
        // null, empty or any other text throws.
        if (!bool.TryParse(customFieldInput.Value, out var castedValue))
        {
            throw new CustomFieldException($"Unable to cast custom field with id {customFieldInput.Id} and value {customFieldInput.Value} to boolean");
        }
        return new CustomField(setting, boolean: castedValue);
    }

    public override object GetValue(CustomField customField)
    {
        return customField.Boolean;
    }

    public override string GetValueFormatted(CustomField customField)
    {
        return customField.Boolean.ToString();
    }
}
