/*
 * Names ValidationResult for configuration lookups and adds no members.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class ConfigurationValidationResult<T>(bool valid, T? value = null) : ValidationResult<T>(valid, value)
    where T : class
{
}
