namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A range is valid when its start is not after its end.
/// </summary>
public class DateRangeValidationRule
{
    public void Evaluate(DateTime startDate, DateTime endDate)
    {
        if (startDate > endDate)
        {
            throw new WorksiteBusinessRuleException($"The start date {startDate:O} is after the end date {endDate:O}");
        }
    }
}
