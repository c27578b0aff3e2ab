/*
 * Returns every unit from the unit repository as UnitModel values, without a permission check. The
 * mapping is lazy and runs as the caller enumerates the result.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class GetUnits : IGetUnits
    {
        private readonly IUnitRepository unitRepository;

        public GetUnits(IUnitRepository unitRepository)
        {
            this.unitRepository = unitRepository;
        }

        public async Task<IEnumerable<UnitModel>> Execute()
        {
            var units = await unitRepository.GetUnits();
            return units.ToModels();
        }
    }
}
