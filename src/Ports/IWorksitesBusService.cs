/*
 * Message bus port: Subscribe returns a Guid that Unsubscribe later takes, and every message type
 * must implement IWorksitesBusMessage.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

public interface IWorksitesBusService
{
    void Emit<T>(T message) where T : class, IWorksitesBusMessage;
    Guid Subscribe<T>(Func<T, ValueTask> messageHandler) where T : class, IWorksitesBusMessage;
    void Unsubscribe(Guid subscriptionId);
}
