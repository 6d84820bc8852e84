namespace SignalFilters
{
    /// <summary>
    /// Synthesizes impulse responses from spectra.
    /// </summary>
    public static partial class ResponseSynthesizer
    {
        /// <summary>
        /// Synthesizes an impulse response from a spectrum, which is first extrapolated to a frequency axis
        /// ten times as dense as the one of the requested number of samples.
        /// </summary>
        public static ImpulseResponse Synthesize(ISpectrumVector spectrum, int sampleCount, SampleRate sampleRate)
        {
            // Ten times the sample count gives a frequency spacing ten times finer at the same
            // rate, which serves as the extrapolation target.
            LinearFrequencySet frequencies = FourierTransform.CreateFrequencyAxis(sampleRate, 10 * sampleCount);
            UnwrappedMagPhaseTransferFunction extrapolated = new LevelPhaseExtrapolation().Design(spectrum, (IFrequencyList)frequencies);
            // The cast selects the IPointCalculator overload, so the call does not recurse into
            // this method.
            return Synthesize((IPointCalculator)new LogInterpolator(extrapolated), sampleCount, sampleRate);
        }
    }
}
