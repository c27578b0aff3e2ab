/*
 * Looks up the asset that one incoming configuration points to in the default data container, so
 * the synchronization can drop configurations whose asset is unknown.
 */
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class AssetValidator
    {
        private readonly WorksiteReferencesHandler worksiteReferencesHandler;

        public AssetValidator(WorksiteReferencesHandler worksiteReferencesHandler)
        {
            this.worksiteReferencesHandler = worksiteReferencesHandler;
        }

        public async Task<ConfigurationValidationResult<Asset>> ValidateAndGetConfigurationAsset(SynchronizationResult result, WorksiteToSynchronized newWorksite, WorksiteConfigurationValue configuration)
        {
            Asset? asset = await worksiteReferencesHandler.GetAssetById(configuration.AssetId, WorksiteConstants.DefaultDataContainerId);
            // A missing asset is a warning tied to the worksite id, not an error. The result is
            // marked invalid with a null value, and the caller skips only this configuration.
            if (asset == null)
            {
                result.LogWarning(newWorksite.Id, $"The asset with id \"{configuration.AssetId}\" has not been found for the configuration \"{configuration.Label}\"");
                return new ConfigurationValidationResult<Asset>(false, null);
            }

            return new ConfigurationValidationResult<Asset>(true, asset);
        }
    }
}
