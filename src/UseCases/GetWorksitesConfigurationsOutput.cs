/*
 * Turns domain configurations into flat output records for a worksite listing. The asset, its
 * parent, its asset type, the unit and the constraint each become plain ids or labels. The
 * collection overload keeps only configurations whose dates overlap the requested window, with
 * both ends inclusive. It maps them lazily as the caller enumerates.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesConfigurationsOutput
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Guid? AssetId { get; set; }
    public string Asset { get; set; }
    public Guid? AssetParentId { get; set; }
    public string? AssetParentLabel { get; set; }
    public string? AssetType { get; set; }
    public string? AssetTypeIcon { get; set; }
    public string Label { get; set; }
    public decimal? Value { get; set; }
    public string? Unit { get; set; }
    public string? Constraint { get; set; }

    public GetWorksitesConfigurationsOutput() { }
}

static internal class GetWorksitesConfigurationsOutputMapping
{
    /// <summary>
    /// A null Id becomes Guid.Empty. Parent, AssetType and Unit are read with null-conditionals, so
    /// when one is missing its fields become null. Asset and Constraint are dereferenced directly,
    /// so if either is null the mapping throws a NullReferenceException.
    /// </summary>
    public static GetWorksitesConfigurationsOutput ToOutputWorksitesConfigurations(this Configuration configuration)
    {
        return new GetWorksitesConfigurationsOutput()
        {
            Id = configuration.Id ?? Guid.Empty,
            StartDate = configuration.StartDate,
            EndDate = configuration.EndDate,
            AssetId = configuration.Asset.Id,
            AssetParentId = configuration.Asset.Parent?.Id,
            AssetParentLabel = configuration.Asset.Parent?.Label,
            Asset = configuration.Asset.Label,
            AssetType = configuration.Asset.AssetType?.Label,
            AssetTypeIcon = configuration.Asset.AssetType?.CssClassIcon,
            Label = configuration.Label,
            Value = configuration.Value,
            Unit = configuration.Unit?.Label,
            Constraint = configuration.Constraint.Label,
        };
    }

    /// <summary>
    /// The method is an iterator, so nothing runs until it is enumerated, and the filter runs again
    /// on each enumeration.
    /// </summary>
    public static IEnumerable<GetWorksitesConfigurationsOutput> ToOutputWorksitesConfigurations(this IEnumerable<Configuration> configurations, DateTime startDate, DateTime endDate)
    {
        foreach (Configuration configuration in configurations)
        {
            // Overlap test with inclusive ends. With a window of 10 to 20, a configuration from 18
            // to 25 passes because 18 <= 20 and 25 >= 10. One from 5 to 10 also passes because it
            // touches the window start. One from 21 to 30 fails.
            if (configuration.StartDate <= endDate && configuration.EndDate >= startDate)
            {
                yield return configuration.ToOutputWorksitesConfigurations();
            }
        }
    }
}
