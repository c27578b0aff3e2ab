/*
 * Adds Modified to ValidationResult, telling whether translated fields differ from the existing
 * ones.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class CustomFieldValidationResult<T> : ValidationResult<T>
    where T : class
{
    public CustomFieldValidationResult(bool valid, bool modified, T? value = null) : base(valid, value)
    {
        this.Modified = modified;
    }

    public bool Modified { get; }
}
