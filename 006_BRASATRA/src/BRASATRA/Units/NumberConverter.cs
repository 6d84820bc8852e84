using System;

namespace BRASATRA.Units
{
    /// <summary>
    /// Lengths for display: kept in metres, shown in the length unit of the program's unit system
    /// manager (the start hands it over; metric until then).
    /// </summary>
    public static class NumberConverter
    {
        private const string Length = "Length";

        public static IUnitSystemManager UnitSystemManager { get; set; } = new UnitSystemManager();

        /// <summary>The length unit's text, e.g. "m" or "ft".</summary>
        public static string LengthUnit => UnitSystemManager.GetUnit(Length);

        /// <summary>A length in metres, in the display unit.</summary>
        public static double ToDisplayLength(double metres) => UnitSystemManager.ToDisplay(Length, metres);

        /// <summary>A length in the display unit, in metres.</summary>
        public static double FromDisplayLength(float displayValue) => UnitSystemManager.FromDisplay(Length, displayValue);
    }

    public static class AngleUnits
    {
        public enum AngleClipMode
        {
            /// <summary>Values outside the range are clipped to its ends.</summary>
            ClipToRange,
            /// <summary>Values are wrapped by whole periods into the range.</summary>
            ClipToNormalizedPositivePeriod
        }

        /// <summary>The value moved by whole periods (max - min) into min..max.</summary>
        public static double Wrap(double value, double min, double max)
        {
            double period = max - min;
            if (period <= 0 || (value >= min && value <= max))
            {
                return value;
            }
            double wrapped = (value - min) % period;
            if (wrapped < 0) wrapped += period;
            return min + wrapped;
        }
    }
}
