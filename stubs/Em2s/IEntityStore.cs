// Stand-in for the framework's FendaVia.Em2s.Execution entity store, which the host hands in.
namespace FendaVia.Em2s.Execution;

/// <summary>
/// The host's store of loaded entities (quantities among them).
/// </summary>
public interface IEntityStore
{
    IEnumerable<object> Entities { get; }
}
