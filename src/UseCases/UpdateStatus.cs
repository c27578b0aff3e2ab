/*
 * Sends a list of statuses to the status repository's Update. Entries are first passed through
 * FilterDuplicates with the int id type and this class's logger, then mapped to domain statuses.
 * No permission check is made here.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class UpdateStatus : IUpdateStatus, IUpdateReferentialData<StatusModel, int>
    {
        private readonly IStatusRepository statusRepository;
        private readonly ILogger<UpdateStatus> logger;

        public UpdateStatus(IStatusRepository statusRepository, ILogger<UpdateStatus> logger)
        {
            this.statusRepository = statusRepository;
            this.logger = logger;
        }

        public async Task Execute(IEnumerable<StatusModel> inputs)
        {
            var filteredInputs = inputs.FilterDuplicates<StatusModel, int>(logger);
            var inputsDomain = filteredInputs.ToDomain();
            await statusRepository.Update(inputsDomain);
        }
    }
}
