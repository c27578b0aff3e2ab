using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A configuration's range must be valid and lie inside its worksite's range.
/// </summary>
public class WorksiteConfigurationDateRangeValidationRule
{
    public void Evaluate(DateTime worksiteStartDate, DateTime worksiteEndDate, DateTime configurationStartDate, DateTime configurationEndDate)
    {
        new DateRangeValidationRule().Evaluate(configurationStartDate, configurationEndDate);
        if (configurationStartDate < worksiteStartDate || configurationEndDate > worksiteEndDate)
        {
            throw new OverlapValidationException($"The configuration range {configurationStartDate:O} - {configurationEndDate:O} is not inside the worksite range {worksiteStartDate:O} - {worksiteEndDate:O}");
        }
    }
}
