using System;
using System.Collections.Generic;
using System.Numerics;

namespace SignalFilters
{
	/// <summary>
	/// Contains the Fourier transforms between impulse responses and transfer functions.
	/// </summary>
	public static partial class FourierTransform 
	{
		/// <summary>
		/// Returns the transfer function of the given impulse response.
		/// </summary>
		/// <param name="impulseResponse">The impulse response.</param>
		public static TransferFunction Inverse(ImpulseResponse impulseResponse)
        {
            return new TransferFunction(
                (IFrequencyList)CreateFrequencyAxis(impulseResponse.Rate, impulseResponse.Length),
                (ICollection<Complex>)fourierTransform(impulseResponse.GetSamples()));
        }

		/// <summary>
		/// Converts the transfer function to time domain.
		/// Note: The input set of frequencies must have linearly spaced frequencies.
		/// </summary>
		/// <returns>The impulse response.</returns>
		/// <param name="transferFunction">The transfer function.</param>
		public static ImpulseResponse Forward(TransferFunction transferFunction)
		{
            if (transferFunction.Frequencies.Spacing != Spacing.Linear) throw new Exception ("Input transfer function for Fourier Transform must have linearly spaced frequencies.");
		
			// The highest frequency is taken as Nyquist, so the rate is twice it; the time samples
			// come from the same half-length transform, not a full inverse.
			return new ImpulseResponse (new SampleRate (2 * transferFunction.Frequencies [transferFunction.Count - 1]), (ICollection<double>)fourierTransform (transferFunction.GetValues ()));
		}
		
		/// <summary>
		/// Creates the linearly spaced frequencies of the spectrum of a time series.
		/// Note: The number of time samples must be even.
		/// </summary>
		/// <returns>The frequencies.</returns>
		/// <param name="sampleRate">Sample rate.</param>
		/// <param name="sampleNumber">Sample number.</param>
		internal static LinearFrequencySet CreateFrequencyAxis(SampleRate sampleRate, int sampleNumber)
		{
			// For an odd sample count the formula below would not reproduce the sample rate, so it
			// is refused.
			if ((sampleNumber % 2) != 0)
				throw new Exception ("Fourier transform to frequency domain is currently implemented only for even number of time samples.");
			
			int frequencyCount = sampleNumber/2 + 1;
			// 0 Hz up to half the rate; 8 samples at 48000 Hz give 5 frequencies spaced 6000 Hz
			// apart.
			return new LinearFrequencySet (0, 0.5*sampleRate.Hertz/(frequencyCount - 1), frequencyCount);
		}

        private static Complex[] fourierTransform(double[] values)
		{
			int seriesLength = values.Length;
			// Only bins 0 to N/2 are computed; for real input the rest mirror them.
			int n = seriesLength/2 + 1;
			Complex[] res = new Complex[n];
			
			for (int i = 0; i < n; ++i)
			{
			    var re = 0.0d;
			    var im = 0.0d;

                // http://en.wikipedia.org/wiki/Discrete_Fourier_transform
			    const double uu = 2 * Math.PI;

			    for (int j = 0; j < seriesLength; j++)
			    {
			        var exr = values[j];
			        // j*i is an int product and overflows for very long series before it is
			        // converted to double.
			        var div = uu*j*i/seriesLength;
			        var dCos = Math.Cos(div);
			        var dSin = Math.Sin(div);

			        re += exr*dCos;
			        // Subtracting sin gives the negative-exponent kernel e^(-j·div), the sign the
			        // filter blocks use (DelayFilter).
			        im -= exr*dSin;
			    }

			    res[i] = new Complex(re, im);
			}
			return res;
		}

    }
}
