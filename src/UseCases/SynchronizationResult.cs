/*
 * Collects what one synchronization run produces: worksites and extern ids that were added,
 * updated or deleted, inactive worksite ids, deleted configuration ids, unknown custom fields
 * grouped per worksite, and log entries. Callers fill it through the Add and Log methods, and the
 * public read-only views expose the same lists without copying. UnknownFieldElement groups one
 * worksite's unknown fields, split between worksite-level fields and fields per configuration.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class SynchronizationResult
{
    /// <summary>
    /// Filled both by the id-only Add methods and by the worksite Add methods, which also append
    /// the worksite's ExternId.
    /// </summary>
    private readonly List<string> addedWorksitesIds = new();
    private readonly List<string> updatedWorksitesIds = new();
    private readonly List<string> deletedWorksitesIds = new();
    private readonly List<Worksite> addedWorksites = new();
    private readonly List<Worksite> updatedWorksites = new();
    private readonly List<Worksite> deletedWorksites = new();
    private readonly List<string> inactiveWorksites = new();
    private readonly List<Guid> deletedConfigurationIds = new();
    /// <summary>
    /// Keyed by worksite id so every unknown field of a worksite lands in one element.
    /// </summary>
    private readonly Dictionary<string, UnknownFieldElement> unknownFields = new();
    private readonly List<SynchronizationLog> logs = new();

    public IReadOnlyCollection<string> AddedWorksitesIds => this.addedWorksitesIds;
    public IReadOnlyCollection<string> UpdatedWorksitesIds => this.updatedWorksitesIds;
    public IReadOnlyCollection<string> DeletedWorksitesIds => this.deletedWorksitesIds;
    public IReadOnlyCollection<Worksite> AddedWorksites => this.addedWorksites;
    public IReadOnlyCollection<Worksite> UpdatedWorksites => this.updatedWorksites;
    public IReadOnlyCollection<Worksite> DeletedWorksites => this.deletedWorksites;
    public IReadOnlyCollection<string> InactiveWorksites => this.inactiveWorksites;
    public IReadOnlyCollection<Guid> DeletedConfigurationIds => this.deletedConfigurationIds;
    /// <summary>
    /// Flattens each element into up to two entries, one for worksite fields and one for
    /// configuration fields, and is recomputed on each enumeration.
    /// </summary>
    public IEnumerable<BaseUnknownField> UnknownFields => this.unknownFields.Values.SelectMany(e => e.UnknownFields);
    public IReadOnlyCollection<SynchronizationLog> Logs => this.logs;

    public void AddAddedWorksitesIds(string id)
    {
        this.addedWorksitesIds.Add(id);
    }

    public void AddUpdatedWorksitesIds(string id)
    {
        this.updatedWorksitesIds.Add(id);
    }

    public void AddDeletedWorksitesIds(string id)
    {
        this.deletedWorksitesIds.Add(id);
    }

    /// <summary>
    /// Also records the ExternId, so calling AddAddedWorksitesIds for the same worksite as well
    /// would list the id twice.
    /// </summary>
    public void AddAddedWorksites(Worksite worksiteToAdd)
    {
        this.addedWorksites.Add(worksiteToAdd);
        this.addedWorksitesIds.Add(worksiteToAdd.ExternId);
    }

    public void AddUpdatedWorksites(Worksite worksiteToUpdate)
    {
        this.updatedWorksites.Add(worksiteToUpdate);
        this.updatedWorksitesIds.Add(worksiteToUpdate.ExternId);
    }

    public void AddDeletedWorksites(Worksite worksiteToDelete)
    {
        this.deletedWorksites.Add(worksiteToDelete);
        this.deletedWorksitesIds.Add(worksiteToDelete.ExternId);
    }

    public void AddInactiveWorksites(List<string> worksiteIds)
    {
        this.inactiveWorksites.AddRange(worksiteIds);
    }

    public void AddConfigurationAsDeleted(Configuration configurationToDelete)
    {
        // Id!.Value throws InvalidOperationException when the configuration has no id.
        this.deletedConfigurationIds.Add(configurationToDelete.Id!.Value);
    }

    /// <summary>
    /// Empties only the worksite lists and the deleted configuration ids. The id lists, inactive
    /// ids, unknown fields and logs keep their contents.
    /// </summary>
    internal void ClearChanges()
    {
        this.addedWorksites.Clear();
        this.updatedWorksites.Clear();
        this.deletedWorksites.Clear();
        this.deletedConfigurationIds.Clear();
    }

    public void AddUnknownField(string worksiteId, CustomFieldInput customField)
    {
        // Creates the element on first use for a worksite, then reuses it.
        if (!this.unknownFields.TryGetValue(worksiteId, out var element))
        {
            this.unknownFields[worksiteId] = element = new UnknownFieldElement(worksiteId);
        }

        element.AddWorksiteCustomField(customField);
    }

    public void AddUnknownField(string worksiteId, WorksiteConfigurationValue configuration, CustomFieldInput customField)
    {
        if (!this.unknownFields.TryGetValue(worksiteId, out var element))
        {
            this.unknownFields[worksiteId] = element = new UnknownFieldElement(worksiteId);
        }

        element.AddWorksiteConfigurationField(configuration, customField);
    }

    /// <summary>
    /// Entries keep insertion order, and worksiteId is null for run-level messages sent through the
    /// extension helpers.
    /// </summary>
    public void LogEvent(SynchronizationLogSeverity severity, string worksiteId, string message)
    {
        this.logs.Add(new SynchronizationLog
        {
            Severity = severity,
            WorksiteId = worksiteId,
            Message = message
        });
    }

    private sealed class UnknownFieldElement
    {
        private readonly string worksiteId;
        private readonly List<CustomFieldInput> worksiteCustomFields = new();
        private readonly Dictionary<WorksiteConfigurationValue, List<CustomFieldInput>> worksiteConfigurationCustomFields = new();

        public UnknownFieldElement(string worksiteId)
        {
            this.worksiteId = worksiteId;
        }

        /// <summary>
        /// Yields nothing when both collections are empty, so a worksite with no unknown fields
        /// produces no entries.
        /// </summary>
        public IEnumerable<BaseUnknownField> UnknownFields
        {
            get
            {
                if (this.worksiteCustomFields.Count > 0)
                {
                    // The entry holds this element's own list, so fields added later show up in
                    // it.
                    yield return new WorksiteUnknownField
                    {
                        WorksiteId = this.worksiteId,
                        UnknownFields = this.worksiteCustomFields
                    };
                }

                if (this.worksiteConfigurationCustomFields.Count > 0)
                {
                    // Builds a new list on each enumeration, with one
                    // WorksiteConfigurationCustomField per configuration key sharing that key's
                    // field list.
                    yield return new WorksiteConfigurationUnknownField
                    {
                        WorksiteId = this.worksiteId,
                        UnknownFields = this.worksiteConfigurationCustomFields.Select(kv => new WorksiteConfigurationCustomField
                        {
                            WorksiteConfiguration = kv.Key,
                            UnknownFields = kv.Value
                        }).ToList()
                    };
                }
            }
        }

        public void AddWorksiteCustomField(CustomFieldInput field)
        {
            this.worksiteCustomFields.Add(field);
        }

        public void AddWorksiteConfigurationField(WorksiteConfigurationValue configuration, CustomFieldInput field)
        {
            // Fields are grouped per configuration as the dictionary compares
            // WorksiteConfigurationValue keys.
            if (!this.worksiteConfigurationCustomFields.TryGetValue(configuration, out var customFields))
            {
                this.worksiteConfigurationCustomFields[configuration] = customFields = new();
            }

            customFields.Add(field);
        }
    }
}
