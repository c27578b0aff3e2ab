/*
 * Collects the ExternIds of worksites marked inactive, appending one per call with duplicates
 * kept.
 */
using System.Collections.Generic;

namespace Lordetro.Aquadvanced.Worksites.Application.Conflicts
{
    public class ConflictImportResult {
        public List<string> InactiveWorksitesIds { get; set; } = new ();

        public void MarkWorksiteAsInactive(string worksiteExternId)
        {
            InactiveWorksitesIds.Add(worksiteExternId);
        }
    }
}
