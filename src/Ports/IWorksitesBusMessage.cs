namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

/// <summary>
/// Marks a message that the worksites bus carries.
/// </summary>
public interface IWorksitesBusMessage
{
}
