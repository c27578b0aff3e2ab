namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Collections.Generic;

/// <inheritdoc />
public class GetConstraintsByAssetId : IGetConstraintsByAssetId
{
    /// <inheritdoc />
    public IEnumerable<int> GetFilteredConstraintList(Guid assetId, IEnumerable<int> constraintIds) => constraintIds;
}
