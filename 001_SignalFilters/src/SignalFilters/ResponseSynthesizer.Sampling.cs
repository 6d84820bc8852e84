using System.Collections.Generic;
using System.Numerics;

namespace SignalFilters
{
    public static partial class ResponseSynthesizer
    {
        /// <summary>
        /// Samples a continuous response at the frequencies of sampleCount time samples at the given
        /// rate and transforms the samples to an impulse response of that length and rate.
        /// </summary>
        public static ImpulseResponse Synthesize(IPointCalculator response, int sampleCount, SampleRate sampleRate)
        {
            LinearFrequencySet frequencies = FourierTransform.CreateFrequencyAxis(sampleRate, sampleCount);
            Complex[] values = new Complex[frequencies.Count];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = response.ComputePoint(frequencies[i]);
            }
            return FourierTransform.Forward(new TransferFunction((IFrequencyList)frequencies, (ICollection<Complex>)values));
        }
    }
}
