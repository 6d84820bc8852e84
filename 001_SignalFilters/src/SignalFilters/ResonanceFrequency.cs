using System;
using System.Linq;
using System.ComponentModel.Composition;

namespace SignalFilters
{
    /// <summary>
    /// Text representations of a frequency.
    /// </summary>
    public class FrequencyLabel
    {
        private readonly string hz;
        private readonly string hzQualified;
        private readonly string small;
        private readonly string smallWithUpper;

        public FrequencyLabel(string hz, string hzQualified, string small, string smallWithUpper)
        {
            this.hz = hz;
            this.hzQualified = hzQualified;
            this.small = small;
            this.smallWithUpper = smallWithUpper;
        }

        /// <summary>
        /// Gets the frequency in Hz.
        /// </summary>
        public string Value => hz;

        /// <summary>
        /// Gets the frequency in Hz with " Hz" at the end.
        /// </summary>
        public string HertzText => hzQualified;

        /// <summary>
        /// Gets the frequency with its unit, in kHz from 1000 Hz upward.
        /// </summary>
        public string Label => small;

        /// <summary>
        /// Gets the short representation of the frequency, in kHz with a "k" suffix from 1000 Hz upward.
        /// </summary>
        public string ShortLabel => smallWithUpper;
    }

    /// <summary>
    /// Rounds frequencies to the preferred frequencies of a fractional octave band division and 
    /// creates their text representations.
    /// </summary>
    [Export]
    public class FractionalOctaveBands : IPoleBuilder
    {
        private static readonly double[] pitchClassFrequencies = new double[] {
            1.00, 1.03, 1.06, 1.09, 1.12, 1.15, 1.18, 1.22, 1.25, 1.28, 1.32, 1.36,
            1.40, 1.45, 1.50, 1.55, 1.60, 1.65, 1.70, 1.75, 1.80, 1.85, 1.90, 1.95,
            2.00, 2.06, 2.12, 2.18, 2.24, 2.30, 2.36, 2.43, 2.50, 2.58, 2.65, 2.72,
            2.80, 2.90, 3.00, 3.07, 3.15, 3.25, 3.35, 3.45, 3.55, 3.65, 3.75, 3.87,
            4.00, 4.12, 4.25, 4.37, 4.50, 4.62, 4.75, 4.87, 5.00, 5.15, 5.30, 5.45,
            5.60, 5.80, 6.00, 6.15, 6.30, 6.50, 6.70, 6.90, 7.10, 7.30, 7.50, 7.75,
            8.00, 8.25, 8.50, 8.75, 9.00, 9.25, 9.50, 9.75 };

        private double RF(int absoluteStep, int z2, int divisions)
        {
            // Only these divisions divide 24 evenly, which the table lookup needs; other divisions
            // fall back to exact powers of two rounded to 0.1 Hz.
            if (new int[5] { 1, 3, 6, 12, 24 }.Contains(divisions))
            {
                // Scales the band index to the table step; at 3 bands per octave one band is 8
                // steps.
                int step = (absoluteStep - z2) * (24 / divisions);
                // Double modulo keeps the index in [0, 80> for negative steps too, since C# %
                // keeps the sign of the dividend.
                int stepWithinOctave = ((step % 80) + 80) % 80;
                // Every 80 steps multiply the frequency by ten; step -8 gives table entry 72
                // (8.00) times 1000 times 10^-1, that is 800 Hz.
                return pitchClassFrequencies[stepWithinOctave] * 1000 * Math.Pow(10, Math.Floor((double)step / 80.0));
            }
            else
            {
                // Raise rom 1000 Hz octave_count times
                return Math.Round(1000.0 * Math.Pow(2, (double)(absoluteStep - z2) / (double)divisions), 1);
            }
        }

        /// <summary>
        /// Rounds the frequency to the nearest band frequency of the given division.
        /// </summary>
        /// <returns>The band frequency in Hz.</returns>
        /// <param name="frequency">Frequency.</param>
        /// <param name="divisions">Divisions.</param>
        private double indexFrequency(double frequency, int divisions)
        {
            // Rounds to the nearest band in log2 terms around 1000 Hz; 1200 Hz at 3 divisions
            // gives round(0.789) = 1, which yields 1250 Hz. A frequency of zero or below makes the
            // logarithm non-finite.
            int a = (int)Math.Round((double)divisions * Math.Log(frequency / 1000.0, 2));
            return RF(a, 0, divisions);
        }

        public FrequencyLabel BuildPoles(double hz, int divisions)
        {
            double value = indexFrequency(hz, divisions);

            var floatingPointFormatter = new System.Globalization.NumberFormatInfo
            {
                NumberDecimalSeparator = "."
            };

            // A decimal point is forced so the text does not depend on the current culture.
            string hz_ = value.ToString(floatingPointFormatter);
            string small = (value / 1000.0).ToString(floatingPointFormatter);

            bool overOrEqual = value >= 1000;
            string hzQualified = overOrEqual ? small + " kHz" : hz_ + " Hz";
            string smallWithUpper = overOrEqual ? small + "k" : hz_;

            // The third value passed is the string with the unit, which becomes Label, as the
            // property comment describes.
            return new FrequencyLabel(hz_, hz_ + " Hz", hzQualified, smallWithUpper);
        }
    }
}
