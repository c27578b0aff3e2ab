namespace Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

/// <summary>
/// Thrown when input breaks a business validation rule.
/// </summary>
public class BusinessValidationException : Exception
{
    public BusinessValidationException(string message) : base(message)
    {
    }
}
