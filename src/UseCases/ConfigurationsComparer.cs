/*
 * Splits a worksite's configurations into additions, deletions and unchanged ones by pairing each
 * incoming configuration with an equal stored one. Build works on a private copy of the stored
 * list, so each stored configuration can match at most one incoming configuration. Whatever stays
 * unmatched is marked for deletion.
 */
using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class ConfigurationsComparer
    {
        private readonly List<Configuration> newConfigurations;
        private readonly List<Configuration> existingConfigurations;

        public ConfigurationsComparer(List<Configuration> newConfigurations, List<Configuration> existingConfigurations)
        {
            this.newConfigurations = newConfigurations;
            this.existingConfigurations = existingConfigurations;
        }

        public CompareConfigurationResult Build()
        {
            CompareConfigurationResult result = new CompareConfigurationResult();
            var existingConfigurationsToConsult = existingConfigurations.ToList();
            foreach (var configuration in newConfigurations)
            {
                // Example: incoming [A, A] against stored [A] gives A unchanged, the second A to
                // add and nothing to delete. Stored [A, B] against incoming [A] gives B to delete.
                var existingConfiguration = existingConfigurationsToConsult.FirstOrDefault(existingConfiguration => IsEqual(configuration, existingConfiguration));
                if (existingConfiguration == null)
                {
                    result.AddConfigurationToAdd(configuration);
                }
                else
                {
                    existingConfigurationsToConsult.Remove(existingConfiguration);
                    // The incoming instance, not the matched stored one, is recorded as unchanged.
                    result.AddUnchangedConfiguration(configuration);
                }
            }
            foreach (var configuration in existingConfigurationsToConsult)
            {
                result.AddConfigurationToDelete(configuration);
            }
            return result;
        }

        /// <summary>
        /// Asset and Constraint are read without null checks, so both must be set on each side.
        /// Unit may be null, and two null units compare equal. Custom fields are compared by
        /// CustomFieldsComparer.
        /// </summary>
        private bool IsEqual(Configuration newConfiguration, Configuration existingConfiguration)
        {
            bool isCustomDataEqual = new CustomFieldsComparer().Equals(existingConfiguration.CustomFields, newConfiguration.CustomFields);

            bool areConfigurationsEqual = newConfiguration.StartDate == existingConfiguration.StartDate
                && newConfiguration.EndDate == existingConfiguration.EndDate
                && newConfiguration.Asset.Id == existingConfiguration.Asset.Id
                && newConfiguration.Label == existingConfiguration.Label
                && newConfiguration.Constraint.Id == existingConfiguration.Constraint.Id
                && newConfiguration.Value == existingConfiguration.Value
                && newConfiguration.Unit?.Id == existingConfiguration.Unit?.Id;

            return areConfigurationsEqual && isCustomDataEqual;
        }
    }
}
