/*
 * Converts operators between domain and model form, in both directions.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class OperatorModelMapping
{
    /// <summary>
    /// A null domain Id becomes 0 in the model.
    /// </summary>
    public static OperatorModel ToModel(this Operator op)
    {
        return new OperatorModel
        {
            Id = op.Id ?? 0,
            Label = op.Label
        };
    }

    /// <summary>
    /// Lazy iterator: each conversion runs as the caller enumerates.
    /// </summary>
    public static IEnumerable<OperatorModel> ToModels(this IEnumerable<Operator> operators)
    {
        foreach (var op in operators)
        {
            yield return op.ToModel();
        }
    }

    /// <summary>
    /// The model Id is always copied onto the domain object, including 0.
    /// </summary>
    public static IEnumerable<Operator> ToDomain(this IEnumerable<OperatorModel> inputs)
    {
        return inputs.Select(i => new Operator(i.Label) { Id = i.Id });
    }
}
