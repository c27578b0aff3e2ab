/*
 * Turns a configuration's custom field inputs into CustomField values, checking each against the
 * configuration custom field settings fetched once from the references handler. Inputs are handled
 * in order; a repeated id, an id with no setting, or a setting whose type the factory cannot build
 * is logged on the SynchronizationResult and skipped, so the returned list holds only converted
 * fields, at most one per id.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class ConfigurationCustomFieldsValidator
{
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;

    public ConfigurationCustomFieldsValidator(WorksiteReferencesHandler worksiteReferencesHandler)
    {
        this.worksiteReferencesHandler = worksiteReferencesHandler;
    }

    public async Task<List<CustomField>> ValidateAndTranslateWorksiteConfigurationCustomFields(SynchronizationResult result, string worksiteId, WorksiteConfigurationValue configuration)
    {
        var customFieldSettings = await worksiteReferencesHandler.GetConfigurationCustomFieldSettings();
        var customFields = new List<CustomField>();
        var alreadyAddedCustomFieldIds = new HashSet<string>();

        foreach (var customFieldInput in configuration.CustomFields)
        {
            if (alreadyAddedCustomFieldIds.Contains(customFieldInput.Id))
            {
                result.LogWarning(worksiteId, $"The custom field \"{customFieldInput.Id}\" for configuration \"{configuration.Label}\" has been provided many times. Only the first was saved");
                continue;
            }

            // The id is recorded before the setting lookup, so a second copy of an unknown id is
            // reported as a duplicate rather than as another unknown field.
            alreadyAddedCustomFieldIds.Add(customFieldInput.Id);

            if (!customFieldSettings.TryGetValue(customFieldInput.Id, out var customFieldSetting))
            {
                // The configuration is passed along so the unknown field is reported against it,
                // not only against the worksite.
                result.AddUnknownField(worksiteId, configuration, customFieldInput);
                continue;
            }

            var customFieldType = CustomFieldTypeFactory.Construct(customFieldSetting.Type);

            // A null from the factory means the setting's type string is not one it can build.
            if (customFieldType == null)
            {
                result.LogWarning(worksiteId, $"Unable to create custom field \"{customFieldInput.Id}\" for the configuration \"{configuration.Label}\" linked to invalid setting type : \"{customFieldSetting.Type}\"");
                continue;
            }

            customFields.Add(customFieldType.ConvertToCustomField(customFieldInput, customFieldSetting));
        }

        // Empty input, or input where every entry was skipped, gives an empty list.
        return customFields;
    }
}
