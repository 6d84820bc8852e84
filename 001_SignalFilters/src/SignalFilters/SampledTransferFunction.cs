/*
 * Evaluates a continuous transfer function once, at construction, at each given frequency and
 * stores the complex results; afterwards the values are fixed, since the indexer's setter throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using s4ut;

namespace SignalFilters
{
    /// <summary>
    /// A complex transfer function obtained by sampling a continuous transfer function at given frequencies.
    /// </summary>
    internal class SampledTransferFunction : IComplexVector
    {
        private readonly IFrequencyList frequencies;
        private readonly List<Complex> values = new List<Complex>();

        public SampledTransferFunction(IPointCalculator continuousTf, IFrequencyList frequencies)
        {
            Guard.NotNull(continuousTf, "continuousTf");
            Guard.NotNull(frequencies, "frequencies");
            this.frequencies = frequencies;
            sample(continuousTf);
        }

        public IFrequencyList Frequencies
        {
            get { return frequencies; }
        }

        public int Count
        {
            get { return frequencies.Count; }
        }

        public Complex this[int i]
        {
            get { return values[i]; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Converts each amplitude and unwrapped phase to rectangular form, re = A cos φ and im = A
        /// sin φ; for example amplitude 2 and phase π/2 give about 0 + 2i. Values are appended in
        /// frequency order, so index i matches frequencies[i].
        /// </summary>
        private void sample(IPointCalculator continuousTf)
        {
            for (int i = 0; i < frequencies.Count; i++)
            {
                UnwrappedAmplitudePhase point = continuousTf.ComputePoint(frequencies[i]);
                double amplitude = point.Amplitude.Value;
                double phase = point.Phase.Radians;
                double re = amplitude * Math.Cos(phase);
                double im = amplitude * Math.Sin(phase);
                values.Add(new Complex(re, im));
            }
        }
    }
}
