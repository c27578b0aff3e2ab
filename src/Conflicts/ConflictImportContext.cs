/*
 * Holds the inputs of a conflict import: a date window, the registered constraints and the
 * worksites. The constructor splits the worksites into added and updated lists by matching each
 * ExternId against the given id collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Conflicts
{
    public class ConflictImportContext
    {
        public List<RegisteredConstraint> RegisteredConstraints { get; set; } = new();

        public ConflictImportContext(DateTime startDate, DateTime endDate, List<RegisteredConstraint> registeredConstraints,
            IReadOnlyCollection<string> addedWorksitesIds, IReadOnlyCollection<string> updatedWorksitesIds, IEnumerable<Worksite> worksites)
        {
            StartDate = startDate;
            EndDate = endDate;
            RegisteredConstraints = registeredConstraints;
            Worksites = worksites;
            // A worksite whose ExternId is in both id collections lands in both lists, and one in
            // neither lands in neither. Worksites is enumerated once for each of these two
            // filters.
            AddedWorksites = Worksites.Where(worksite => addedWorksitesIds.Contains(worksite.ExternId)).ToList();
            UpdatedWorksites = Worksites.Where(worksite => updatedWorksitesIds.Contains(worksite.ExternId)).ToList();
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public IEnumerable<Worksite> Worksites { get; }
        public List<Worksite> AddedWorksites { get; }
        public List<Worksite> UpdatedWorksites { get; }
    }
}
