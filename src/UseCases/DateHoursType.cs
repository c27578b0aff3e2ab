/*
 * Handles date-with-time custom fields. The input text is parsed and stored as UTC, then returned
 * either raw or via ToUtcIsoString.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class DateHoursType : CustomFieldType
{
    public override CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting)
    {
        // Parsing follows the current culture; null or unparsable text throws.
        if (!DateTime.TryParse(customFieldInput.Value, out var castedValue))
        {
            throw new CustomFieldException($"Unable to cast custom field with id {customFieldInput.Id} and value {customFieldInput.Value} to datetime");
        }
        // Text without an offset is read as local time before conversion; text with an offset is
        // shifted by it, so either way the stored value is the UTC instant.
        return new CustomField(setting, dateTime: castedValue.ToUniversalTime());
    }

    public override object GetValue(CustomField customField)
    {
        return customField.DateTime;
    }

    public override string GetValueFormatted(CustomField customField)
    {
        return customField.DateTime.Value.ToUtcIsoString();
    }
}
