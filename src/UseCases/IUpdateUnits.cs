namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the units.
/// </summary>
public interface IUpdateUnits : IUpdateReferentialData<UnitModel, int>;
