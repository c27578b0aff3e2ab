/*
 * Extension methods that turn domain worksites into GetWorksitesExtendedOutput objects. Each
 * worksite is copied field by field and its configurations become configuration outputs. At both
 * levels, custom fields are emitted by walking the settings list rather than the item's own
 * fields. Every setting yields one output, holding the matching field's value or null, so the
 * output order follows the settings order.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class GetWorksitesExtendedOutputMapping
{
    /// <summary>
    /// Lazy: the Select runs on each enumeration, so enumerating the result twice maps every
    /// worksite twice.
    /// </summary>
    public static IEnumerable<GetWorksitesExtendedOutput> ToGetWorksitesExtendedOutputs(this IEnumerable<Worksite> worksites, IEnumerable<CustomFieldSetting> worksiteCustomFieldSettings, IEnumerable<CustomFieldSetting> configurationCustomFieldSettings)
        => worksites.Select(w => w.ToGetWorksitesExtendedOutput(worksiteCustomFieldSettings, configurationCustomFieldSettings));

    /// <summary>
    /// Reason takes the reason entity's label when one exists, otherwise CustomReason. The
    /// configuration settings are turned into a List once per worksite, and that List is reused for
    /// each of its configurations.
    /// </summary>
    public static GetWorksitesExtendedOutput ToGetWorksitesExtendedOutput(this Worksite worksite, IEnumerable<CustomFieldSetting> worksiteCustomFieldSettings, IEnumerable<CustomFieldSetting> configurationCustomFieldSettings)
        => new()
        {
            Id = worksite.Id.Value,
            Name = worksite.Name,
            Code = worksite.Code,
            Operator = worksite.Operator?.Label,
            Reason = worksite.Reason?.Label ?? worksite.CustomReason,
            StartDate = worksite.StartDate,
            EndDate = worksite.EndDate,
            Description = worksite.Description,
            Status = worksite.Status.Label,
            SystemStatus = worksite.Status.SystemStatusId.ToString(),
            CustomFields = CreateCustomFieldOutputs(worksite.CustomFields, worksiteCustomFieldSettings),
            Configurations = CreateConfigurationsOutputs(worksite, configurationCustomFieldSettings.ToList()),
            ExternApplication = worksite.ExternApplication,
            ExternId = worksite.ExternId
        };

    /// <summary>
    /// Fills a list eagerly, one output per configuration in the worksite's own order. Asset and
    /// Constraint are read directly, while Unit may be null and then yields a null label.
    /// </summary>
    private static IEnumerable<GetWorksitesExtendedConfigurationOutput> CreateConfigurationsOutputs(Worksite worksite, List<CustomFieldSetting> configurationCustomFieldSettings)
    {
        List<GetWorksitesExtendedConfigurationOutput> configurationOutputs = [];
        
        foreach(Configuration configuration in worksite.Configurations)
        {
            configurationOutputs.Add(new GetWorksitesExtendedConfigurationOutput
            {
                Id = configuration.Id.Value,
                StartDate = configuration.StartDate,
                EndDate = configuration.EndDate,
                AssetId = configuration.Asset.Id.Value,
                Asset = configuration.Asset.Label,
                Label = configuration.Label,
                Value = configuration.Value,
                Unit = configuration.Unit?.Label,
                Constraint = configuration.Constraint.Label,
                CustomFields = CreateCustomFieldOutputs(configuration.CustomFields, configurationCustomFieldSettings)
            });
        }
        return configurationOutputs;
    }

    /// <summary>
    /// For each setting, Find scans the item's fields for one whose setting id matches. Example:
    /// settings A, B, C and fields for C and A give outputs A with a value, B with null, then C
    /// with a value. Fields whose setting is not in the list are dropped. If two fields share a
    /// setting id, only the first is used.
    /// </summary>
    private static IEnumerable<GetWorksitesExtendedCustomFieldOutput> CreateCustomFieldOutputs(List<CustomField> customFields, IEnumerable<CustomFieldSetting> customFieldSettings)
    {

        List<GetWorksitesExtendedCustomFieldOutput> customFieldOutputs = [];
        foreach (var customFieldSetting in customFieldSettings)
        {
            var customField = customFields.Find(c => c.CustomFieldSetting.Id == customFieldSetting.Id);
            if (customField != null)
            {
                customFieldOutputs.Add(CreateOutputWithCustomFieldValue(customField, customFieldSetting));
            }
            else
            {
                customFieldOutputs.Add(CreateOutputWithoutValue(customFieldSetting));
            }
        }
        return customFieldOutputs;
    }

    private static GetWorksitesExtendedCustomFieldOutput CreateOutputWithCustomFieldValue(CustomField customField, CustomFieldSetting customFieldSetting)
    {
        // The value reader is chosen from the type of the field's own setting, while the id, type
        // and label come from the matched setting; the two settings share the same id.
        var customFieldType = CustomFieldTypeFactory.Construct(customField.CustomFieldSetting.Type);
        return new GetWorksitesExtendedCustomFieldOutput
        {
            Id = customFieldSetting.Id,
            Type = customFieldSetting.Type,
            Label = customFieldSetting.Label,
            Value = customFieldType.GetValue(customField)
        };
    }

    /// <summary>
    /// Keeps the setting in the output even when the item holds no value for it.
    /// </summary>
    private static GetWorksitesExtendedCustomFieldOutput CreateOutputWithoutValue(CustomFieldSetting customFieldSetting)
    {
        return new GetWorksitesExtendedCustomFieldOutput
        {
            Id = customFieldSetting.Id,
            Type = customFieldSetting.Type,
            Label = customFieldSetting.Label,
            Value = null
        };
    }
}
