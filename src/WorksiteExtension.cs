/*
 * Extension helpers that give a quantity's display symbol and convert values into its display
 * unit, rounded to its configured decimal places.
 */
using FendaVia.Em2s;

namespace Lordetro.Aquadvanced.Worksites.Application;

public static class WorksiteExtension
{
    /// <summary>
    /// Falls back from the display unit's symbol to DisplayedSymbol, then to an empty string, so a
    /// null quantity yields "".
    /// </summary>
    public static string GetDisplayUnitSymbol(this Quantity? quantity) => quantity?.DisplayConfiguration?.DisplayUnit?.Symbol ?? quantity?.DisplayedSymbol ?? string.Empty;

    public static (double? Value, string Label) GetConvertedDisplayValueAndUnitLabel(this Quantity? quantity, double? value)
    {
        var label = quantity.GetDisplayUnitSymbol();

        if (quantity?.DisplayConfiguration?.DisplayUnit != null)
        {
            var convertedUnit = quantity.ConvertToDisplayUnit(value);
            if (convertedUnit != null)
            {
                // Rounds through text: with DecimalPlaces 2, 3.14159 formats as "3.14" and parses
                // back to 3.14, both steps using the current culture.
                return (double.Parse(convertedUnit.Value.ToString($"N{quantity.DisplayConfiguration.DecimalPlaces}")), label);
            }
        }

        return (value, label);
    }
}
