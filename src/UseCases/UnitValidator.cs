/*
 * Resolves the optional unit of a worksite configuration into a validation result.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class UnitValidator
{
    private readonly WorksiteReferencesHandler worksiteReferencesHandler;

    public UnitValidator(WorksiteReferencesHandler worksiteReferencesHandler)
    {
        this.worksiteReferencesHandler = worksiteReferencesHandler;
    }

    public async Task<ConfigurationValidationResult<Unit>> ValidateAndGetConfigurationUnit(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
    {
        Unit? unit = null;

        // With no UnitId the result is valid with a null value; only an id given but not found
        // makes it invalid.
        if (configuration.UnitId.HasValue)
        {
            unit = await worksiteReferencesHandler.GetUnitById(configuration.UnitId.Value);

            if (unit == null)
            {
                // The warning goes under the new worksite's id.
                result.LogWarning(newWorksite.Id, $"The unit with id \"{configuration.UnitId.Value}\" has not been found for the configuration \"{configuration.Label}\"");
                return new ConfigurationValidationResult<Unit>(false);
            }
        }

        return new ConfigurationValidationResult<Unit>(true, unit);
    }
}
