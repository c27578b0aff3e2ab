/*
 * Turns stored custom fields into output objects, using each setting's type name to pick the
 * CustomFieldType that reads the typed value.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class CustomFieldOutputMapping
{
    public static CustomFieldOutput? ToOutput(this CustomField customField)
    {
        var customFieldType = CustomFieldTypeFactory.Construct(customField.CustomFieldSetting.Type);
        // A type name the factory does not know gives null, so that field has no output.
        return customFieldType is null ? null : new CustomFieldOutput
        {
            Id = customField.CustomFieldSetting.Id,
            Type = customField.CustomFieldSetting.Type,
            Value = customFieldType.GetValue(customField)
        };
    }

    public static List<CustomFieldOutput> ToOutput(this List<CustomField> worksiteCustomFields)
    {
        var customFields = new List<CustomFieldOutput>();
        foreach (var customField in worksiteCustomFields)
        {
            // Null outputs are skipped, so the result can be shorter than the input; the remaining
            // fields keep their order.
            if (customField.ToOutput() is { } output)
            {
                customFields.Add(output);
            }
        }
        return customFields;
    }
}
