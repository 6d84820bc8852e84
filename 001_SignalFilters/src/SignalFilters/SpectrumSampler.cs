/*
 * Samples a continuous spectrum into a new unwrapped magnitude and phase function on the given
 * frequencies, calling ComputePoint once per frequency in list order; the overload for a linear
 * frequency set only casts it to IFrequencyList and shares the same loop.
 */
namespace SignalFilters
{
    /// <summary>
    /// Samples a continuous spectrum at given frequencies.
    /// </summary>
    public static class SpectrumSampler
    {
        public static UnwrappedMagPhaseTransferFunction Sample(IPointCalculator spectrum, IFrequencyList frequencies)
        {
            UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction(frequencies);
            sample(spectrum, frequencies, result);
            return result;
        }

        public static UnwrappedMagPhaseTransferFunction Sample(IPointCalculator spectrum, LinearFrequencySet frequencies)
        {
            UnwrappedMagPhaseTransferFunction result = new UnwrappedMagPhaseTransferFunction((IFrequencyList)frequencies);
            sample(spectrum, (IFrequencyList)frequencies, result);
            return result;
        }

        /// <summary>
        /// result must be defined on the same frequencies, since index i of result receives the
        /// point at frequencies[i].
        /// </summary>
        private static void sample(IPointCalculator spectrum, IFrequencyList frequencies, UnwrappedMagPhaseTransferFunction result)
        {
            for (int i = 0; i < frequencies.Count; i++)
            {
                result[i] = spectrum.ComputePoint(frequencies[i]);
            }
        }
    }
}
