namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

/// <inheritdoc cref="IUpdateConstraints"/>
internal class UpdateConstraints : IUpdateConstraints, IUpdateReferentialData<UpdateConstraintsInput, int?>
{
    private readonly IConstraintRepository constraintRepository;
    private readonly IAssetTypeRepository assetTypeRepository;
    private readonly ILogger<UpdateConstraints> logger;

    public UpdateConstraints(
        IConstraintRepository constraintRepository,
        IAssetTypeRepository assetTypeRepository,
        ILogger<UpdateConstraints> logger)
    {
        this.constraintRepository = constraintRepository;
        this.assetTypeRepository = assetTypeRepository;
        this.logger = logger;
    }

    public async Task Execute(IEnumerable<UpdateConstraintsInput> inputs)
    {
        var assetTypes = await this.assetTypeRepository.GetAssetTypes();
        
        var constraints = inputs
            .FilterDuplicates<UpdateConstraintsInput, int?>(logger)
            .ToDomain(assetTypes.ToList());
        
        await this.constraintRepository.Update(constraints);
    }
}
