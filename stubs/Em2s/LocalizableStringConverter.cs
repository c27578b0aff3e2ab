// Stand-in for the framework's Lordetro.Em2s.Application.BuildingBlocks.Json converter.
using System.Text.Json;
using System.Text.Json.Serialization;
using RallavikSystems.Em2s;

namespace Lordetro.Em2s.Application.BuildingBlocks.Json;

/// <summary>
/// Writes a localizable string as its current text, and reads a JSON string back into one.
/// </summary>
public class LocalizableStringConverter : JsonConverter<LocalizableString>
{
    public override LocalizableString? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var text = reader.GetString();
        return text is null ? null : LocalizableString.FromResource(() => text);
    }

    public override void Write(Utf8JsonWriter writer, LocalizableString value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }
}
