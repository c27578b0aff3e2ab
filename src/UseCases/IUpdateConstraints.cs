namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the constraints.
/// </summary>
public interface IUpdateConstraints : IUpdateReferentialData<UpdateConstraintsInput, int?>;
