namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// Provisional is the status of a new worksite; choosing another needs the ChangeStatus right.
/// </summary>
public enum SystemStatus
{
    Provisional,
    Planned
}
