/*
 * Sends a list of units to the unit repository's Update. Entries are first passed through
 * FilterDuplicates with the int id type and this class's logger, then mapped to domain units. No
 * permission check is made here.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class UpdateUnits : IUpdateUnits, IUpdateReferentialData<UnitModel, int>
    {
        private readonly IUnitRepository unitRepository;
        private readonly ILogger<UpdateUnits> logger;

        public UpdateUnits(IUnitRepository unitRepository, ILogger<UpdateUnits> logger)
        {
            this.unitRepository = unitRepository;
            this.logger = logger;
        }

        public async Task Execute(IEnumerable<UnitModel> inputs)
        {
            var filteredInputs = inputs.FilterDuplicates<UnitModel, int>(logger);
            // The mapping is lazy and runs when the repository enumerates the sequence.
            var inputsDomain = filteredInputs.ToDomain();
            await unitRepository.Update(inputsDomain);
        }
    }
}
