namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the statuses.
/// </summary>
public interface IUpdateStatus : IUpdateReferentialData<StatusModel, int>;
