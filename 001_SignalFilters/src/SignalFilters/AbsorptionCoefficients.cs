using System;

namespace SignalFilters
{
	/// <summary>
	/// A set of real valued absorption coefficients in the closed interval from 0 to 1.
	/// The coefficients are defined on a frequency list; for each frequency there is one coefficient.
	/// </summary>
	public class AbsorptionCoefficients : FrequencySeries<double>, IAbsorptionSeries, IMutableResponseSet<double>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbsorptionCoefficients"/> class.
		/// </summary>
		/// <param name="frequencies">Frequencies.</param>
		public AbsorptionCoefficients (IFrequencyList frequencies) 
			: base(frequencies)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AbsorptionCoefficients"/> class.
		/// </summary>
		/// <param name="frequencies">Frequencies.</param>
		/// <param name="values">Values.</param>
		public AbsorptionCoefficients (IFrequencyList frequencies, double[] values)
			: base(frequencies, values)
		{
			// Every value is checked after the base constructor has stored the array, so an
			// invalid value throws before the object is handed back.
			foreach (double value in values) {
				checkAbsorption (value);
			}
		}

		/// <summary>
		/// Check that the given absorption coefficient value is in the interval [0, 1].
		/// </summary>
		/// <param name="a">The alpha value.</param>
		private static void checkAbsorption(double a)
		{
			// NaN fails both comparisons and is accepted.
			if (a < 0 || a > 1) {
				throw new ArgumentException (
				    string.Format (
                        "Input absorption coefficients have to be in interval [0, 1]. Given input was {0}.",
				        a));
			}
		}

		public override double this [int frequencyIndex] 
		{
			get
			{
				return base [frequencyIndex];
			}
			set
			{
				// The value is checked before it is stored, so a rejected value leaves the old
				// coefficient and raises no change event.
				checkAbsorption (value);
				base [frequencyIndex] = value;
			}
		}
	}
}
