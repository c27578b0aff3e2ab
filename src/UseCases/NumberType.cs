/*
 * Handles number custom fields. The input text is parsed as an int and stored, then read back raw
 * or via ToString.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class NumberType : CustomFieldType
{
    public override CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting)
    {
        // int.TryParse uses the current culture and accepts whole numbers only, so "3.5", values
        // outside the Int32 range, and empty or null text all throw.
        if (!int.TryParse(customFieldInput.Value, out var castedValue))
        {
            throw new CustomFieldException($"Unable to cast custom field with id {customFieldInput.Id} and value {customFieldInput.Value} to int");
        }
        return new CustomField(setting, number: castedValue);
    }

    public override object GetValue(CustomField customField)
    {
        return customField.Number;
    }

    public override string GetValueFormatted(CustomField customField)
    {
        return customField.Number.ToString();
    }
}
