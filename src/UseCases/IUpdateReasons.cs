namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the reasons.
/// </summary>
public interface IUpdateReasons : IUpdateReferentialData<ReasonModel, int>;
