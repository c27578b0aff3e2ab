/*
 * Handles date-only custom fields. The input is parsed, converted to UTC and cut to midnight, and
 * reads also drop any time part.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class DateType : CustomFieldType
{
    public override CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting)
    {
        // Parsing follows the current culture; null or unparsable text throws.
        if (!DateTime.TryParse(customFieldInput.Value, out var castedValue))
        {
            throw new CustomFieldException($"Unable to cast custom field with id {customFieldInput.Id} and value {customFieldInput.Value} to datetime");
        }
        // Truncation happens after conversion to UTC, so the stored date is the UTC day, which can
        // differ from the local day of the input.
        return new CustomField(setting, dateTime: castedValue.ToUniversalTime().Date);
    }

    public override object GetValue(CustomField customField)
    {
        // Date is applied again on read, so a stored value that carries a time still comes back at
        // midnight.
        return customField.DateTime.Value.Date;
    }

    public override string GetValueFormatted(CustomField customField)
    {
        return customField.DateTime.Value.Date.ToUtcIsoString();
    }
}
