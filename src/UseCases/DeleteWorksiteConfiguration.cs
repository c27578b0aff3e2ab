/*
 * Deletes one configuration from a worksite. The caller's permission is asserted first. The
 * worksite is then loaded from the given data container and the configuration is removed on the
 * domain object. The changed worksite is passed to the repository, and an update message naming
 * the container and worksite is emitted. One dataContainerId is used for reading, saving and the
 * message.
 */
using NotFoundException = Lordetro.Aquadvanced.Worksites.Application.Exceptions.NotFoundException;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;

/// <inheritdoc cref="IDeleteWorksiteConfiguration"/>
internal class DeleteWorksiteConfiguration : IDeleteWorksiteConfiguration
{
    private readonly IWorksiteRepository worksiteRepository;
    private readonly IAuthorizationChecker authorizationChecker;
    private readonly IWorksitesBusService worksitesBusService;

    public DeleteWorksiteConfiguration(
        IWorksiteRepository worksiteRepository,
        IAuthorizationChecker authorizationChecker,
        IWorksitesBusService worksitesBusService)
    {
        this.worksiteRepository = worksiteRepository;
        this.authorizationChecker = authorizationChecker;
        this.worksitesBusService = worksitesBusService;
    }

    /// <summary>
    /// The order matters: a refused caller is stopped before any data is read, and the message is
    /// emitted only after the delete call has returned without throwing.
    /// </summary>
    public async Task Execute(Guid worksiteId, Guid configurationId, int dataContainerId = 1)
    {
        await this.authorizationChecker.AssertThatUserCanDeleteWorksiteConfiguration();
        var worksite = await this.GetWorksiteById(worksiteId, dataContainerId);
        worksite.DeleteConfiguration(configurationId);
        await this.worksiteRepository.DeleteWorksiteConfigurations(worksite, dataContainerId);
        this.worksitesBusService.Emit(new UpdateWorksiteMessage(dataContainerId, worksiteId));
    }

    /// <summary>
    /// A null from the repository becomes a NotFoundException, so Execute never works on a missing
    /// worksite.
    /// </summary>
    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1) =>
        await this.worksiteRepository.GetById(worksiteId, dataContainerId)
        ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");
}
