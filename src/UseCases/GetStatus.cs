/*
 * Returns every status from the status repository as StatusModel values, without a permission
 * check. ToModels uses yield, so each status is mapped only when the caller enumerates the result.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class GetStatus : IGetStatus
    {
        private readonly IStatusRepository statusRepository;

        public GetStatus(IStatusRepository statusRepository)
        {
            this.statusRepository = statusRepository;
        }

        public async Task<IEnumerable<StatusModel>> Execute()
        {
            var status = await statusRepository.GetStatus();
            return status.ToModels();
        }
    }
}
