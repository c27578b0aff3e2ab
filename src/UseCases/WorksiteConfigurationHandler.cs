/*
 * Resolves the asset, unit and constraint referenced by a WorksiteConfigurationInput through their
 * repositories. Each null lookup becomes a NotFoundException naming the missing id. Only the asset
 * lookup takes a data container; unit and constraint are fetched by id alone.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using NotFoundException = Lordetro.Aquadvanced.Worksites.Application.Exceptions.NotFoundException;

internal class WorksiteConfigurationHandler
{
    private readonly IAssetRepository assetRepository;
    private readonly IUnitRepository unitRepository;
    private readonly IConstraintRepository constraintRepository;

    public WorksiteConfigurationHandler(
        IAssetRepository assetRepository,
        IUnitRepository unitRepository,
        IConstraintRepository constraintRepository)
    {
        this.assetRepository = assetRepository;
        this.unitRepository = unitRepository;
        this.constraintRepository = constraintRepository;
    }

    public async Task<Asset> GetAssetById(WorksiteConfigurationInput input, int dataContainerId) =>
        await this.assetRepository.GetById(input.AssetId, dataContainerId)
        ?? throw new NotFoundException($"Asset with id {input.AssetId} not found");

    /// <summary>
    /// Although typed Unit?, the result is never null because a null lookup throws. A null UnitId
    /// is passed straight to the repository, so callers check it first.
    /// </summary>
    public async Task<Unit?> GetUnitById(WorksiteConfigurationInput input) =>
        await this.unitRepository.GetById(input.UnitId)
        ?? throw new NotFoundException($"Unit with id {input.UnitId} not found");

    /// <summary>
    /// As with units, the nullable return type never carries null; a missing constraint throws
    /// instead.
    /// </summary>
    public async Task<Constraint?> GetConstraintById(WorksiteConfigurationInput input) =>
        await this.constraintRepository.GetById(input.ConstraintId)
        ?? throw new NotFoundException($"Constraint with id {input.ConstraintId} not found");
}
