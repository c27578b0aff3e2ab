/*
 * Carries one step's Valid and Modified flags; Then merges another step into this one in place,
 * AND-ing validity and OR-ing modification, and returns this for chaining.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public sealed class ValidateAndTranslateResult
{
    public bool Valid { get; set; }
    public bool Modified { get; set; }

    public ValidateAndTranslateResult Then(ValidateAndTranslateResult other)
    {
        this.Valid &= other.Valid;
        this.Modified |= other.Modified;
        return this;
    }
}
