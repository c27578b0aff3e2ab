/*
 * Defines UnitModel, the exchange shape of a unit, and extension methods that map between Unit
 * domain objects and models in both directions, lazily in each case.
 */
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class UnitModel : IReferentialData<int>
    {
        public int Id { get; set; }
        public string Label { get; set; }
    }
    internal static class UnitModelMapping
    {
        public static UnitModel ToModel(this Unit unit)
        {
            return new UnitModel
            {
                Id = unit.Id.GetValueOrDefault(),
                Label = unit.Label
            };
        }
        public static IEnumerable<UnitModel> ToModels(this IEnumerable<Unit> units)
        {
            foreach (var unit in units)
            {
                yield return unit.ToModel();
            }
        }
        public static IEnumerable<Unit> ToDomain(this IEnumerable<UnitModel> unitsModels)
        {
            // Each model becomes a new Unit built from its label, with the model's Id assigned
            // afterwards.
            return unitsModels.Select(u => new Unit(u.Label)
            {
                Id = u.Id
            });
        }
    }
}
