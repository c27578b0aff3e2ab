namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// Thrown when a worksite rule is broken, such as a start date after the end date.
/// </summary>
public class WorksiteBusinessRuleException : Exception
{
    public WorksiteBusinessRuleException(string message) : base(message)
    {
    }
}
