namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// The mode of a rerouting, exchanged as its number.
/// </summary>
public enum ReroutingMode
{
}
