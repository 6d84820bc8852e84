using System;
using System.Collections.Generic;

namespace BRASATRA.Units
{
    /// <summary>
    /// The program's one unit system manager (the host hands it to every view factory). Starts
    /// in the metric system.
    /// </summary>
    public class UnitSystemManager : IUnitSystemManager
    {
        /// <summary>
        /// Per quantity and unit system: the unit text and how many of that unit make one kept unit.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<UnitSystem, KeyValuePair<string, double>>> units =
            new Dictionary<string, Dictionary<UnitSystem, KeyValuePair<string, double>>>
        {
            { "Length", new Dictionary<UnitSystem, KeyValuePair<string, double>>
                {
                    { UnitSystem.Metric, new KeyValuePair<string, double>("m", 1.0) },
                    { UnitSystem.Imperial, new KeyValuePair<string, double>("ft", 1.0 / 0.3048) }
                } },
            { "Angle", new Dictionary<UnitSystem, KeyValuePair<string, double>>
                {
                    { UnitSystem.Metric, new KeyValuePair<string, double>("°", 1.0) },
                    { UnitSystem.Imperial, new KeyValuePair<string, double>("°", 1.0) }
                } }
        };

        private UnitSystem unitSystem = UnitSystem.Metric;

        public event Action UnitSystemChanged;

        public UnitSystem UnitSystem
        {
            get { return this.unitSystem; }
            set
            {
                // Choosing the system already in use changes nothing, so nothing is raised.
                if (this.unitSystem == value)
                {
                    return;
                }
                this.unitSystem = value;
                this.UnitSystemChanged?.Invoke();
            }
        }

        public string GetUnit(string quantity)
        {
            return this.Unit(quantity).Key;
        }

        public double ToDisplay(string quantity, double value)
        {
            return value * this.Unit(quantity).Value;
        }

        public double FromDisplay(string quantity, double displayValue)
        {
            return displayValue / this.Unit(quantity).Value;
        }

        private KeyValuePair<string, double> Unit(string quantity)
        {
            Dictionary<UnitSystem, KeyValuePair<string, double>> perSystem;
            if (quantity == null || !units.TryGetValue(quantity, out perSystem))
            {
                throw new ArgumentException("Unknown quantity: " + quantity, nameof(quantity));
            }
            return perSystem[this.unitSystem];
        }
    }
}
