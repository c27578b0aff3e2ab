/*
 * Describes an error tied to a named configuration; the JSON converter picks the concrete subclass
 * from Type, so each subclass returns its own TemplateErrorType and error code.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

using Lordetro.Em2s.Application.Json;

[JsonConverterWithParameter(typeof(PolymorphicJsonConverter<TemplateError>), nameof(Type))]
public abstract class TemplateError
{
    public abstract TemplateErrorType Type { get; }
    public string ConfigurationName { get; init; }
    public abstract string CodeError { get; }
}

public class AssetNotFoundTemplateError : TemplateError
{
    public override TemplateErrorType Type => TemplateErrorType.AssetNotfound;
    public string AssetPath { get; init; }
    public override string CodeError => TemplateErrorConstants.AssetNotFound;
}
