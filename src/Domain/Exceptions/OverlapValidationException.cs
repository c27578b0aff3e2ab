namespace Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

/// <summary>
/// Thrown when a configuration's range does not lie inside its worksite's range.
/// </summary>
public class OverlapValidationException : Exception
{
    public OverlapValidationException(string message) : base(message)
    {
    }
}
