/*
 * Deletes several configurations from one worksite. After the permission check, the worksite is
 * loaded from the given data container and each id is removed from the domain object. The result
 * is then persisted in one repository call, and an update message is emitted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Em2s.Application.Authorization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal class DeleteWorksiteConfigurations : IDeleteWorksiteConfigurations
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;

    public DeleteWorksiteConfigurations(IWorksiteRepository worksiteRepository,
        IAuthorizationChecker authorizationChecker,
        IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
    }

    public async Task Execute(Guid worksiteId, List<Guid> configurationsIds, int dataContainerId = 1)
    {
        await authorizationChecker.AssertThatUserCanDeleteWorksiteConfiguration();
        var worksite = await GetWorksiteById(worksiteId, dataContainerId);

        // Every id is removed in memory before the single save. Duplicate or unknown ids behave as
        // Worksite.DeleteConfiguration decides, and an empty list still saves and emits.
        foreach (var configurationId in configurationsIds)
        {
            worksite.DeleteConfiguration(configurationId);
        }
        await worksiteRepository.DeleteWorksiteConfigurations(worksite, dataContainerId);
        worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId, worksiteId));
    }

    /// <summary>
    /// Throws NotFoundException when the worksite is absent from that container.
    /// </summary>
    private async Task<Domain.Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1)
    {
        return await worksiteRepository.GetById(worksiteId, dataContainerId) ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
    }
}
