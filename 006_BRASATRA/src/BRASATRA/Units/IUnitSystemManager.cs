using System;

namespace BRASATRA.Units
{
    /// <summary>
    /// The unit systems values can be shown in.
    /// </summary>
    public enum UnitSystem
    {
        Metric,
        Imperial
    }

    /// <summary>
    /// Shows values of a quantity ("Length", "Angle") in the unit system chosen. Values are kept
    /// in metres and degrees; the views convert them for display and label them with GetUnit.
    /// </summary>
    public interface IUnitSystemManager
    {
        UnitSystem UnitSystem { get; set; }

        /// <summary>The unit text of the quantity in the current unit system, e.g. "m" or "ft".</summary>
        string GetUnit(string quantity);

        /// <summary>A value of the quantity in its kept unit, converted to the current unit system.</summary>
        double ToDisplay(string quantity, double value);

        /// <summary>A value in the current unit system, converted back to the quantity's kept unit.</summary>
        double FromDisplay(string quantity, double displayValue);

        /// <summary>Raised after the unit system has changed, so views relabel and reconvert.</summary>
        event Action UnitSystemChanged;
    }
}
