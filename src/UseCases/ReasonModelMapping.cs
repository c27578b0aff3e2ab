/*
 * Converts reasons between domain and model form, in both directions.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class ReasonModelMapping
{
    /// <summary>
    /// A null domain Id becomes 0 in the model.
    /// </summary>
    public static ReasonModel ToModel(this Reason reason)
    {
        return new ReasonModel
        {
            Id = reason.Id ?? 0,
            Label = reason.Label
        };
    }

    /// <summary>
    /// Lazy iterator: each conversion runs as the caller enumerates.
    /// </summary>
    public static IEnumerable<ReasonModel> ToModels(this IEnumerable<Reason> reasons)
    {
        foreach (var reason in reasons)
        {
            yield return reason.ToModel();
        }
    }

    /// <summary>
    /// The model Id is always copied onto the domain object, including 0.
    /// </summary>
    public static IEnumerable<Reason> ToDomain(this IEnumerable<ReasonModel> reasons)
    {
        return reasons.Select(r => new Reason(r.Label) { Id = r.Id });
    }
}
