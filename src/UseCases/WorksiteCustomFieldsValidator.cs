/*
 * Translates worksite-level custom field inputs into CustomField values, checked against the
 * worksite custom field settings, and reports whether they differ from the worksite's existing
 * fields. The four-argument overload calls the list-returning overload, then compares both lists
 * as sets with CustomFieldsComparer. Bad inputs are logged on the SynchronizationResult and
 * dropped instead of failing the whole set, so the combined result is always valid.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class WorksiteCustomFieldsValidator
{
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;

    public WorksiteCustomFieldsValidator(WorksiteReferencesHandler worksiteReferencesHandler)
    {
        this.worksiteReferencesHandler = worksiteReferencesHandler;
    }

    public async Task<CustomFieldValidationResult<List<CustomField>>> ValidateAndTranslateWorksiteCustomFields(
        SynchronizationResult result, 
        string id, 
        List<CustomField> existingCustomFields,
        IReadOnlyCollection<CustomFieldInput> newCustomFieldInputs)
    {
        var customFields = await ValidateAndTranslateWorksiteCustomFields(
            result,
            id,
            newCustomFieldInputs);

        var customFieldsAreEqual = new CustomFieldsComparer()
                                   .Equals(
                                       existingCustomFields,
                                       customFields.ToList()
                                   );

        // Modified is the negated set comparison: existing {A, B} against translated {B, A} gives
        // false, while translated {A} alone gives true, and the dropped B then disappears from the
        // stored list.
        return new CustomFieldValidationResult<List<CustomField>>(
            true, 
            !customFieldsAreEqual,
            customFields.ToList());
    }

    public async Task<List<CustomField>> ValidateAndTranslateWorksiteCustomFields(SynchronizationResult result, string worksiteId, IEnumerable<CustomFieldInput> customFields)
    {
        var customFieldSettings = await this.worksiteReferencesHandler.GetWorksiteCustomFieldSettings();
        var alreadyAddedCustomFieldIds = new HashSet<string>();
        var validatedCustomFields = new List<CustomField>();

        foreach (var customFieldInput in customFields)
        {
            // Only the first occurrence of an id is converted; later ones only produce a warning.
            if (alreadyAddedCustomFieldIds.Contains(customFieldInput.Id))
            {
                result.LogWarning(worksiteId, $"The custom field \"{customFieldInput.Id}\" has been provided many times. Only the first was saved");
                continue;
            }

            // Adding the id before the settings lookup means a repeated unknown id is reported as
            // a duplicate, not as a second unknown field.
            alreadyAddedCustomFieldIds.Add(customFieldInput.Id);

            if (!customFieldSettings.TryGetValue(customFieldInput.Id, out var customFieldSetting))
            {
                // Unlike the configuration validator, this unknown field is reported without a
                // configuration.
                result.AddUnknownField(worksiteId, customFieldInput);
                continue;
            }

            var customFieldType = CustomFieldTypeFactory.Construct(customFieldSetting.Type);

            // A null from the factory means the setting's type string is not one it can build.
            if (customFieldType == null)
            {
                result.LogWarning(worksiteId, $"Unable to create custom field \"{customFieldInput.Id}\" linked to invalid setting type : \"{customFieldSetting.Type}\"");
                continue;
            }

            validatedCustomFields.Add(customFieldType.ConvertToCustomField(customFieldInput, customFieldSetting));
        }

        return validatedCustomFields;
    }
}
