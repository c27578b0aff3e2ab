/*
 * Maps setting inputs to CustomFieldSetting domain objects; Id, label, type and value go to the
 * constructor, and size is set afterwards.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class UpdateCustomFieldsSettingsInputMapping
{
    public static IEnumerable<CustomFieldSetting> ToDomain(this IEnumerable<UpdateCustomFieldsSettingsInput> input)
    {
        // Deferred: objects are created as the result is enumerated.
        return input.Select(i =>
            new CustomFieldSetting(i.Id, i.Label, i.Type, i.Value)
            {
                Size = i.Size
            });
    }
}
