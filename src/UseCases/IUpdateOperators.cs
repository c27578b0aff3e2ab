namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the operators.
/// </summary>
public interface IUpdateOperators : IUpdateReferentialData<OperatorModel, int>;
