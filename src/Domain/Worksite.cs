using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A worksite: a period of works with its configurations on assets and its reroutings. Dates,
/// reason, configurations and reroutings change only through the methods that check their rules.
/// </summary>
public class Worksite
{
    private readonly List<Configuration> configurations = new();
    private readonly List<Rerouting> reroutings = new();

    public Worksite(string creationUser, DateTime creationDate)
    {
        CreationUser = creationUser;
        CreationDate = creationDate;
    }

    public Worksite(string name, DateTime startDate, DateTime endDate, string creationUser, DateTime creationDate, Status status)
        : this(creationUser, creationDate)
    {
        Name = name;
        Status = status;
        SetDates(startDate, endDate, true);
    }

    public Guid? Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Code { get; set; }
    public string? Description { get; set; }
    public Operator? Operator { get; set; }
    public Reason? Reason { get; private set; }
    public string? CustomReason { get; private set; }
    public DateTime StartDate { get; private set; }
    public DateTime EndDate { get; private set; }
    public Status? Status { get; set; }
    public bool IsActive { get; set; }
    public string? ExternId { get; set; }
    public string? ExternApplication { get; set; }
    public string CreationUser { get; }
    public DateTime CreationDate { get; }
    public List<CustomField> CustomFields { get; set; } = new();
    public IReadOnlyCollection<Configuration> Configurations => configurations;
    public IReadOnlyCollection<Rerouting> Reroutings => reroutings;
    public IEnumerable<WorksiteHistory> Histories { get; set; } = new List<WorksiteHistory>();

    /// <summary>
    /// A template configuration spans all time, so only a worksite configuration must fit in the
    /// worksite's dates.
    /// </summary>
    public void AddConfiguration(Configuration configuration, bool isTemplate = false)
    {
        if (!isTemplate)
        {
            new WorksiteConfigurationDateRangeValidationRule().Evaluate(StartDate, EndDate, configuration.StartDate, configuration.EndDate);
        }

        configurations.Add(configuration);
    }

    /// <summary>
    /// Replaces the configuration that has the same id.
    /// </summary>
    public void UpdateConfiguration(Configuration configuration, bool isTemplate)
    {
        var index = IndexOf(configurations, c => c.Id == configuration.Id, "configuration", configuration.Id);
        if (!isTemplate)
        {
            new WorksiteConfigurationDateRangeValidationRule().Evaluate(StartDate, EndDate, configuration.StartDate, configuration.EndDate);
        }

        configurations[index] = configuration;
    }

    public void DeleteConfiguration(Guid configurationId)
    {
        configurations.RemoveAt(IndexOf(configurations, c => c.Id == configurationId, "configuration", configurationId));
    }

    public void AddRerouting(Rerouting rerouting)
    {
        reroutings.Add(rerouting);
    }

    /// <summary>
    /// Replaces the rerouting that has the same id.
    /// </summary>
    public void UpdateRerouting(Rerouting rerouting)
    {
        reroutings[IndexOf(reroutings, r => r.Id == rerouting.Id, "rerouting", rerouting.Id)] = rerouting;
    }

    public void DeleteRerouting(Guid reroutingId)
    {
        reroutings.RemoveAt(IndexOf(reroutings, r => r.Id == reroutingId, "rerouting", reroutingId));
    }

    /// <summary>
    /// The start may not be after the end. With withNow false the current configurations are kept,
    /// so each must still fit in the new dates; with true the caller replaces them right after.
    /// </summary>
    public void SetDates(DateTime startDate, DateTime endDate, bool withNow)
    {
        new DateRangeValidationRule().Evaluate(startDate, endDate);
        if (!withNow)
        {
            foreach (var configuration in configurations)
            {
                new WorksiteConfigurationDateRangeValidationRule().Evaluate(startDate, endDate, configuration.StartDate, configuration.EndDate);
            }
        }

        StartDate = startDate;
        EndDate = endDate;
    }

    /// <summary>
    /// A worksite has a reason from the list or a free-text custom reason, not both.
    /// </summary>
    public void SetReason(Reason? reason, string? customReason)
    {
        if (reason != null && !string.IsNullOrWhiteSpace(customReason))
        {
            throw new WorksiteBusinessRuleException("A worksite cannot have both a reason and a custom reason");
        }

        Reason = reason;
        CustomReason = customReason;
    }

    private static int IndexOf<T>(List<T> items, Predicate<T> match, string kind, Guid? id)
    {
        var index = items.FindIndex(match);
        return index >= 0 ? index : throw new InvalidOperationException($"The {kind} with id {id} is not on this worksite");
    }
}
