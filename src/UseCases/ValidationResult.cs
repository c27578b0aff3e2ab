/*
 * Pairs a validity flag with an optional value; the invalid results built here carry no value.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class ValidationResult<T>
    where T : class
{
    public ValidationResult(bool valid, T? value = null)
    {
        this.Valid = valid;
        this.Value = value;
    }

    public bool Valid { get; }

    public T? Value { get; }
}
