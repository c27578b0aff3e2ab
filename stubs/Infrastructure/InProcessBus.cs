// Stand-in for the host's worksites bus: delivers each message in process to the subscribers of
// its type.
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

public class InProcessBus : IWorksitesBusService
{
    private readonly Dictionary<Guid, (Type MessageType, Func<object, ValueTask> Handler)> subscriptions = new();

    /// <summary>
    /// Calls the subscribers of the message's type one after the other, waiting for each.
    /// </summary>
    public void Emit<T>(T message) where T : class, IWorksitesBusMessage
    {
        foreach (var subscription in subscriptions.Values.Where(s => s.MessageType == typeof(T)).ToList())
        {
            subscription.Handler(message).AsTask().GetAwaiter().GetResult();
        }
    }

    public Guid Subscribe<T>(Func<T, ValueTask> messageHandler) where T : class, IWorksitesBusMessage
    {
        var subscriptionId = Guid.NewGuid();
        subscriptions[subscriptionId] = (typeof(T), message => messageHandler((T)message));
        return subscriptionId;
    }

    public void Unsubscribe(Guid subscriptionId) => subscriptions.Remove(subscriptionId);
}
