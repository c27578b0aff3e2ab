/*
 * Looks up the constraint a worksite configuration refers to and wraps it in a validation result.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class ConstraintValidator
{
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;

    public ConstraintValidator(WorksiteReferencesHandler worksiteReferencesHandler)
    {
        this.worksiteReferencesHandler = worksiteReferencesHandler;
    }

    public async Task<ConfigurationValidationResult<Constraint>> ValidateAndGetConfigurationConstraint(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
    {
        // ConstraintId is looked up without any presence check, unlike UnitId in UnitValidator, so
        // a configuration always needs a constraint that exists.
        var constraint = await worksiteReferencesHandler.GetConstraintById(configuration.ConstraintId);

        if (constraint == null)
        {
            // The warning goes under the new worksite's id, and the invalid result carries no
            // value.
            result.LogWarning(newWorksite.Id, $"The constraint with id \"{configuration.ConstraintId}\" has not been found for the configuration \"{configuration.Label}\"");
            return new ConfigurationValidationResult<Constraint>(false);
        }
        else
        {
            return new ConfigurationValidationResult<Constraint>(true, constraint);
        }
    }
}
