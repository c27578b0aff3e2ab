/*
 * Builds CustomField objects from raw inputs. Each input is matched to its setting by Id, a
 * CustomFieldType is chosen from the setting's type name, and that type converts the value.
 * Nothing is built until Build forces the lazy sequence into a list, so any error surfaces there
 * and no partial list is returned.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class CustomFieldsBuilder
{
    private readonly IEnumerable<CustomFieldInput>? customFieldsInputs;
    private readonly IEnumerable<CustomFieldSetting> customFieldsSettings;

    public CustomFieldsBuilder(IEnumerable<CustomFieldInput>? customFieldsInputs, IEnumerable<CustomFieldSetting> customFieldsSettings)
    {
        this.customFieldsInputs = customFieldsInputs;
        this.customFieldsSettings = customFieldsSettings;
    }

    public List<CustomField> Build()
    {
        // A null input collection yields an empty list rather than an error; this check is also
        // what lets CreateCustomFields assume its inputs are not null.
        return customFieldsInputs is not null ? CreateCustomFields().ToList() : new List<CustomField>();
    }

    private IEnumerable<CustomField> CreateCustomFields()
    {
        // Output order follows input order, one field per input.
        foreach (var customFieldInput in customFieldsInputs!)
        {
            var customFieldSetting = FindSettingById(customFieldInput);
            // An unknown setting type throws here, whereas the output mapping skips it.
            var customFieldType =
                CustomFieldTypeFactory.Construct(customFieldSetting.Type) ??
                throw new CustomFieldException($"Unable to update custom field linked to invalid setting type : {customFieldSetting.Type}");
            yield return customFieldType.ConvertToCustomField(customFieldInput, customFieldSetting);
        }
    }

    /// <summary>
    /// Linear search over the settings for each input. With duplicate setting Ids the first one
    /// wins, and an Id with no setting throws.
    /// </summary>
    private CustomFieldSetting FindSettingById(CustomFieldInput customFieldInput)
    {
        return customFieldsSettings.FirstOrDefault(w => w.Id == customFieldInput.Id) ??
               throw new CustomFieldException($"The id {customFieldInput.Id} of the custom field has not be found in worksite custom fields settings");
    }
}
