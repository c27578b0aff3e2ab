/*
 * Changes an existing rerouting of a worksite. After a permission check the worksite is loaded,
 * and a domain rerouting is built from the input with the route's rerouting id. It is applied
 * through the worksite's UpdateRerouting. The repository then saves the worksite for that
 * rerouting id, and a bus message announces the change. Unlike the add path, null destination
 * values reach the Rerouting constructor unchanged instead of becoming empty strings.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class UpdateWorksiteRerouting : IUpdateWorksiteRerouting
    {
        private readonly IWorksiteRepository worksiteRepository;
        private readonly IAuthorizationChecker authorizationChecker;
        private readonly IWorksitesBusService worksitesBusService;



        public UpdateWorksiteRerouting(IWorksiteRepository worksiteRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
        {
            this.worksiteRepository = worksiteRepository;
            this.authorizationChecker = authorizationChecker;
            this.worksitesBusService = worksitesBusService;
        }

        public async Task Execute(Guid worksiteId, Guid reroutingId, WorksiteReroutingInput input, int dataContainerId = 1)
        {
            await authorizationChecker.AssertThatUserCanUpdateWorksiteRerouting();
            var worksite = await GetWorksiteById(worksiteId, dataContainerId);
            // The id comes from the reroutingId parameter; the input itself carries no id.
            var rerouting = CreateReroutingDomain(reroutingId, input);
            worksite.UpdateRerouting(rerouting);
            // Id was set from reroutingId in CreateReroutingDomain, so the value passed is that
            // parameter.
            await worksiteRepository.UpdateWorksiteRerouting(worksite, rerouting.Id!.Value, dataContainerId);
            worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: worksiteId));
        }

        private static Rerouting CreateReroutingDomain(Guid id, WorksiteReroutingInput input)
        {
            // ModeId is cast to ReroutingMode without a range check, as in the add path.
            return new Rerouting(input.StartDate, input.EndDate, input.ReroutedSubModel, input.ReroutedNode, input.DestinationSubModel, input.DestinationNode, (ReroutingMode)input.ModeId, input.Value)
            {
                Id = id
            };
        }

        private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
        {
            return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
        }
    }
}
