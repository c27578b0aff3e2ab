/*
 * Handles text-like custom fields: the input value is stored as text without any check and
 * returned unchanged.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class TextType : CustomFieldType
{
    public override CustomField ConvertToCustomField(CustomFieldInput customFieldInput, CustomFieldSetting setting)
    {
        // A null input value is stored as null; no conversion can fail here.
        return new CustomField(setting, text: customFieldInput.Value);
    }

    public override object GetValue(CustomField customField)
    {
        return customField.Text;
    }

    public override string GetValueFormatted(CustomField customField)
    {
        return customField.Text;
    }
}
