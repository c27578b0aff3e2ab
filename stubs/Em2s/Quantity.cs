// Stand-in for the framework's FendaVia.Em2s quantity entity, which the host's entity store hands
// in: a physical quantity stored in one unit and shown in a display unit.
namespace FendaVia.Em2s;

/// <summary>
/// A quantity whose values are stored in <see cref="Unit"/> and shown in the display unit of its
/// display configuration.
/// </summary>
public class Quantity
{
    public Guid Id { get; init; }

    public QuantityUnit? Unit { get; init; }

    public string DisplayedSymbol { get; init; } = string.Empty;

    public QuantityDisplayConfiguration? DisplayConfiguration { get; init; }

    /// <summary>
    /// Converts a value of the stored unit to the display unit; null stays null.
    /// </summary>
    public double? ConvertToDisplayUnit(double? value)
    {
        var displayUnit = DisplayConfiguration?.DisplayUnit ?? Unit;
        return value is null || Unit is null || displayUnit is null ? value : displayUnit.FromBase(Unit.ToBase(value.Value));
    }

    /// <summary>
    /// Converts a value of the display unit back to the stored unit; null stays null.
    /// </summary>
    public double? ConvertFromDisplayUnit(double? value)
    {
        var displayUnit = DisplayConfiguration?.DisplayUnit ?? Unit;
        return value is null || Unit is null || displayUnit is null ? value : Unit.FromBase(displayUnit.ToBase(value.Value));
    }
}

/// <summary>
/// A unit given by its symbol and its linear relation to the base unit of its kind:
/// base = value * Factor + Offset.
/// </summary>
public class QuantityUnit
{
    public string Symbol { get; init; } = string.Empty;

    public double Factor { get; init; } = 1;

    public double Offset { get; init; }

    internal double ToBase(double value) => value * Factor + Offset;

    internal double FromBase(double value) => (value - Offset) / Factor;
}

/// <summary>
/// How a quantity is shown: its display unit and the number of decimal places.
/// </summary>
public class QuantityDisplayConfiguration
{
    public QuantityUnit? DisplayUnit { get; init; }

    public int DecimalPlaces { get; init; }
}
