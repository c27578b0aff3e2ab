// Stand-in for the framework's Lordetro.Em2s.Application.Json converters.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lordetro.Em2s.Application.Json;

/// <summary>
/// Names the converter of a class and the parameter its constructor takes.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class JsonConverterWithParameterAttribute : Attribute
{
    public JsonConverterWithParameterAttribute(Type converterType, string parameter)
    {
        ConverterType = converterType;
        Parameter = parameter;
    }

    public Type ConverterType { get; }

    public string Parameter { get; }
}

/// <summary>
/// Writes a value as its concrete class, and reads it back as the concrete class of T whose
/// discriminator property (the parameter) has the value found in the JSON.
/// </summary>
public class PolymorphicJsonConverter<T> : JsonConverter<T> where T : class
{
    private readonly string discriminator;

    public PolymorphicJsonConverter(string discriminator)
    {
        this.discriminator = discriminator;
    }

    public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        var property = document.RootElement.EnumerateObject()
            .First(p => string.Equals(p.Name, discriminator, StringComparison.OrdinalIgnoreCase));
        var concreteType = typeof(T).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t))
            .First(t => Discriminate(t) == property.Value.ToString());
        return (T?)document.RootElement.Deserialize(concreteType, options);
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }

    private string? Discriminate(Type type)
    {
        var value = type.GetProperty(discriminator)!.GetValue(Activator.CreateInstance(type));
        return value is Enum ? Convert.ToInt32(value).ToString() : value?.ToString();
    }
}
