/*
 * Answers conflict questions for worksites and configurations. Each public method loads the
 * registered constraints for a date window and data container from the repository, then hands them
 * to the conflicts service. The handler keeps no state beyond those two injected dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Conflicts
{
    public class ConflictsHandler
    {
        private readonly IWorksiteRepository worksiteRepository;
        private readonly IWorksiteConflictsService worksiteConflictsService;

        public ConflictsHandler(IWorksiteRepository worksiteRepository, IWorksiteConflictsService worksiteConflictsService)
        {
            this.worksiteRepository = worksiteRepository;
            this.worksiteConflictsService = worksiteConflictsService;
        }

        public async Task<IReadOnlyCollection<ConflictedConstraint>> GetConflicts(IEnumerable<Worksite> worksites,
            DateTime startDate, DateTime endDate, int dataContainerId = 1) {
            // The query window is widened to cover every worksite. For example, a start of day 10
            // with worksites starting on days 5 and 20 gives day 5; the end is widened the same
            // way.
            var minDate = GetMinDate(worksites, startDate);
            var maxDate = GetMaxDate(worksites, endDate);

            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(minDate, maxDate, dataContainerId);

            return worksiteConflictsService.GetConflicts(registeredConstraints, worksites);
        }

        public async Task<IReadOnlyCollection<ConflictedConstraint>> GetForecastConflicts(Worksite worksite, int dataContainerId = 1)
        {
            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(worksite.StartDate, worksite.EndDate, dataContainerId);

            return worksiteConflictsService.GetForecastConflicts(registeredConstraints, worksite);
        }

        /// <summary>
        /// Returns normally when there are no blocking conflicts. Otherwise it throws
        /// ConflictValidationException, which carries the blocking conflicts mapped to output.
        /// </summary>
        public async Task AssertWorksiteHasNoBlockingConflicts(Worksite worksite, int dataContainerId = 1) {
            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(worksite.StartDate, worksite.EndDate, dataContainerId);
            var blockingConflicts = worksiteConflictsService.GetBlockingConflicts(registeredConstraints, worksite);

            if (blockingConflicts.Any()) {
                throw new ConflictValidationException("Many configurations are in conflicts",
                    ConflictWorksitesOutputMapping.ToOutput(blockingConflicts));
            }
        }

        /// <summary>
        /// Constraints are queried over the configuration's dates. The result is true only when the
        /// worksite is active and has at least one blocking conflict with the configuration. The
        /// method changes nothing itself; it only returns the flag.
        /// </summary>
        public async Task<bool> ForceWorksiteWithConflictsToInactive(Worksite worksite, Configuration configuration, int dataContainerId = 1)
        {
            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(configuration.StartDate, configuration.EndDate, dataContainerId);

            return worksiteConflictsService.GetBlockingConflicts(registeredConstraints, worksite, configuration).Any() && worksite.IsActive;
        }

        public async Task<bool> HasConflict(Configuration configuration)
        {
            // The data container is always the default one here; this method takes no
            // dataContainerId parameter.
            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(configuration.StartDate, configuration.EndDate, WorksiteConstants.DefaultDataContainerId);
            return worksiteConflictsService.HasConflicts(registeredConstraints, configuration);
        }

        /// <summary>
        /// Unlike ForceWorksiteWithConflictsToInactive, this queries over the worksite's own dates
        /// rather than the configuration's.
        /// </summary>
        public async Task<IReadOnlyCollection<RegisteredConstraint>> GetBlockingConflicts(Worksite worksite, Configuration configuration, int dataContainerId = 1)
        {
            var registeredConstraints = await worksiteRepository.GetRegisteredConstraints(worksite.StartDate, worksite.EndDate, dataContainerId);
            return worksiteConflictsService.GetBlockingConflicts(registeredConstraints, worksite, configuration);
        }

        /// <summary>
        /// An empty sequence returns startDate unchanged. Count() and Min() each enumerate
        /// worksites, so a lazy sequence is evaluated again here.
        /// </summary>
        private static DateTime GetMinDate(IEnumerable<Worksite> worksites, DateTime startDate) {
            if (worksites.Count() == 0) {
                return startDate;
            }

            var minDate = worksites.Min(x => x.StartDate);

            return startDate < minDate ? startDate : minDate;
        }

        /// <summary>
        /// Mirrors GetMinDate. An empty sequence returns endDate; otherwise the later of endDate
        /// and the latest worksite end is returned.
        /// </summary>
        private static DateTime GetMaxDate(IEnumerable<Worksite> worksites, DateTime endDate) {
            if (worksites.Count() == 0) {
                return endDate;
            }

            var maxDate = worksites.Max(x => x.EndDate);

            return endDate > maxDate ? endDate : maxDate;
        }
    }
}
