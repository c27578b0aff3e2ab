/*
 * Declares the entry types a synchronization result reports: a base for unknown fields tagged with
 * a worksite id and a category, a log record, and the configuration-level unknown field shapes.
 * Extension methods give severity-named shortcuts over SynchronizationResult.LogEvent.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public abstract class BaseUnknownField
{
    public string WorksiteId { get; init; } = null!;
    /// <summary>
    /// Each subclass fixes its category: Worksite for worksite fields and Configuration for
    /// configuration fields.
    /// </summary>
    public abstract CustomFieldCategory Category { get; }
}

public class SynchronizationLog
{
    public string? WorksiteId { get; init; }
    public SynchronizationLogSeverity Severity { get; init; }
    public string? Message { get; init; }
}

[ExcludeFromCodeCoverage]
internal static class SynchronizationResultMessageExtension
{
    public static void LogInfo(this SynchronizationResult result, string worksiteId, string message)
    {
        result.LogEvent(SynchronizationLogSeverity.Info, worksiteId, message);
    }

    /// <summary>
    /// Passes null as the worksite id, so the log entry's WorksiteId is null.
    /// </summary>
    public static void LogInfo(this SynchronizationResult result, string message)
    {
        result.LogInfo(null!, message);
    }

    public static void LogWarning(this SynchronizationResult result, string worksiteId, string message)
    {
        result.LogEvent(SynchronizationLogSeverity.Warning, worksiteId, message);
    }

    public static void LogWarning(this SynchronizationResult result, string message)
    {
        result.LogWarning(null!, message);
    }

    public static void LogError(this SynchronizationResult result, string worksiteId, string message)
    {
        result.LogEvent(SynchronizationLogSeverity.Error, worksiteId, message);
    }

    public static void LogError(this SynchronizationResult result, string message)
    {
        result.LogError(null!, message);
    }
}

/// <summary>
/// Pairs one configuration value with the unknown custom fields reported for it.
/// </summary>
public class WorksiteConfigurationCustomField
{
    public WorksiteConfigurationValue WorksiteConfiguration { get; init; } = null!;
    public List<CustomFieldInput> UnknownFields { get; init; } = [];
}

public class WorksiteConfigurationUnknownField : BaseUnknownField
{
    /// <summary>
    /// Holds one item per configuration that had unknown fields.
    /// </summary>
    public List<WorksiteConfigurationCustomField> UnknownFields { get; init; } = [];
    public override CustomFieldCategory Category => CustomFieldCategory.Configuration;
}
