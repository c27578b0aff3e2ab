/*
 * Holds the outcome of ConfigurationsComparer.Build as three lists, which only code in the same
 * assembly can fill through the internal adders.
 */
using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class CompareConfigurationResult
    {
        /// <summary>
        /// Unchanged configurations do not count, so a result holding only unchanged ones reports
        /// no change.
        /// </summary>
        public bool HasChanged => ConfigurationsToAdd.Any() || ConfigurationsToDelete.Any(); 

        public List<Configuration> ConfigurationsToAdd { get; } = new List<Configuration>();
        public List<Configuration> ConfigurationsToDelete { get; } = new List<Configuration>();
        /// <summary>
        /// Filled with the incoming instances that matched an equal stored configuration.
        /// </summary>
        public List<Configuration> ConfigurationsToUnchange { get; } = new List<Configuration>();

        internal void AddConfigurationToAdd(Configuration configuration)
        {
            ConfigurationsToAdd.Add(configuration);
        }

        internal void AddConfigurationToDelete(Configuration configuration)
        {
            ConfigurationsToDelete.Add(configuration);
        }

        internal void AddUnchangedConfiguration(Configuration configuration)
        {
            ConfigurationsToUnchange.Add(configuration);
        }
    }
}
