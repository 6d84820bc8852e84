using System;
using System.Numerics;

namespace SignalFilters
{
	public static partial class FourierTransform
	{
		/// <summary>
		/// The real time series of a spectrum given at bins 0 to N/2 (N = 2·(bins - 1)); the
		/// inverse of the transform of real values above, so its kernel has the opposite sign and
		/// the sum is divided by N. The bins above N/2 are the conjugates of those below.
		/// </summary>
		private static double[] fourierTransform(Complex[] values)
		{
			int seriesLength = 2 * (values.Length - 1);
			double[] res = new double[seriesLength];

			for (int j = 0; j < seriesLength; ++j)
			{
				double sum = 0.0d;

				for (int i = 0; i < values.Length; i++)
				{
					double div = 2 * Math.PI * i * (double)j / seriesLength;
					// Re(X·e^(j·div)); every bin but 0 and N/2 stands for itself and its mirror.
					double term = values[i].Real * Math.Cos(div) - values[i].Imaginary * Math.Sin(div);
					sum += (i == 0 || i == values.Length - 1) ? term : 2 * term;
				}

				res[j] = sum / seriesLength;
			}
			return res;
		}
	}
}
