/*
 * Deletes a worksite. The call checks the permission, loads the worksite, and refuses any worksite
 * whose ExternApplication holds text. It then has the repository delete the worksite and emits a
 * bus message with the requested id.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class DeleteWorksite : IDeleteWorksite
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;

    public DeleteWorksite(IWorksiteRepository worksiteRepository, IAuthorizationChecker authorizationChecker, IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
    }
    public async Task Execute(Guid worksiteId, int dataContainerId = 1)
    {
        await authorizationChecker.AssertThatUserCanDeleteWorksite();
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);
        // A null, empty or whitespace-only ExternApplication counts as not external, so such a
        // worksite can be deleted; any other text throws before the repository is touched.
        if (!string.IsNullOrWhiteSpace(worksite.ExternApplication))
            throw new ForbiddenToDeleteExternalWorksiteException();
        await worksiteRepository.Delete(worksite, dataContainerId);
        // The message is emitted only after Delete has completed without throwing.
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId: dataContainerId, worksiteId: worksiteId));
    }

    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }
}
