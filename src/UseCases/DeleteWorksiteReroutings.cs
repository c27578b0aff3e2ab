/*
 * Removes several reroutings from one worksite in a single call. The worksite is loaded after a
 * permission check. Each id is passed to its DeleteRerouting in list order, and the repository
 * then persists the worksite once. A bus message follows.
 */
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class DeleteWorksiteReroutings : IDeleteWorksiteReroutings
    {
        private readonly IWorksiteRepository worksiteRepository;
        private readonly IAuthorizationChecker authorizationChecker;
        private readonly IWorksitesBusService worksitesBusService;
        
        public DeleteWorksiteReroutings(IWorksiteRepository worksiteRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
        {
            this.worksiteRepository = worksiteRepository;
            this.authorizationChecker = authorizationChecker;
            this.worksitesBusService = worksitesBusService;
        }

        public async Task Execute(Guid worksiteId, List<Guid> reroutingsIds, int dataContainerId = 1)
        {
            await authorizationChecker.AssertThatUserCanDeleteWorksiteRerouting();
            var worksite = await GetWorksiteById(worksiteId, dataContainerId);
            // With an empty list nothing is removed, but the repository call and the bus message
            // still happen. A duplicate id is passed to DeleteRerouting twice.
            foreach (var reroutingId in reroutingsIds)
            {
                worksite.DeleteRerouting(reroutingId);
            }
            // Persisting comes after all removals, so an exception from any DeleteRerouting call
            // stops the call before anything is written.
            await worksiteRepository.DeleteWorksiteReroutings(worksite, dataContainerId);
            worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: worksiteId));
        }

        private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
        {
            return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
        }
    }
}
