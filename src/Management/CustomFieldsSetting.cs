/*
 * Base types for custom field settings. Each concrete setting fixes its Type, while the generic
 * layer serializes its typed Value to camel-case JSON, with a converter for localized strings.
 */
using System.Text.Json;
using Lordetro.Em2s.Application.BuildingBlocks.Json;
using Lordetro.Aquadvanced.Worksites.Domain;
using RallavikSystems.Em2s;

namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public abstract class BaseCustomFieldsSetting
{
    public abstract CustomFieldsSettingType Type { get; }
    public string Id { get; init; }
    public LocalizableString Label { get; init; }
    public int? Size { get; init; }
    public abstract string GetJsonValue();
    /// <summary>
    /// Built once and shared by every setting; the converter lets LocalizableString values such as
    /// Tab be written.
    /// </summary>
    protected static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        Converters = { new LocalizableStringConverter() }
    };
}

public abstract class CustomFieldsSetting<TValue> : BaseCustomFieldsSetting where TValue : CustomFieldsSettingValue
{
    public TValue Value { get; init; }
    public override string GetJsonValue()
    {
        // Only Value is serialized, not Id, Label or Size; a null Value yields the JSON text null.
        return JsonSerializer.Serialize(Value, SerializerOptions);
    }
}

public abstract class CustomFieldsSettingValue
{
    public int Order { get; init; }
    public LocalizableString Tab { get; init; }
    public int TabOrder { get; init; }
}
