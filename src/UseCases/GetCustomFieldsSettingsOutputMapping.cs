/*
 * Copies each setting's Id, label, type, size and value one to one into an output object.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class GetCustomFieldsSettingsOutputMapping
{
    public static IEnumerable<GetCustomFieldsSettingsOutput> ToOutput(this IEnumerable<CustomFieldSetting> worksiteCustomFieldsSettings)
    {
        // Deferred: nothing is copied until the result is enumerated, and input order is kept.
        return worksiteCustomFieldsSettings.Select(w => new GetCustomFieldsSettingsOutput
        {
            Id = w.Id,
            Label = w.Label,
            Type = w.Type,
            Size = w.Size,
            Value = w.Value
        });
    }
}
