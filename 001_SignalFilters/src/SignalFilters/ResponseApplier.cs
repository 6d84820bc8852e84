namespace SignalFilters
{
    /// <summary>
    /// Adapts a complex transfer function to a given set of output frequencies. The spectrum is extended
    /// with an injected <see cref="IDesigner"/> implementation.
    /// </summary>
    public class ResponseApplier : IAnalyzer
    {
        private readonly IDesigner adjust;

        public ResponseApplier(IDesigner adjust)
        {
            this.adjust = adjust;
        }

        public IComplexVector Analyze(IComplexVector input, IFrequencyList outputSignalDomain, out double signalOverflow)
        {
            signalOverflow = 0;
            // If the frequencies already match, the input is copied without interpolation, and the
            // overflow stays zero.
            if (outputSignalDomain.Matches(input.Frequencies)) // Adjustment is not necessary.
                return new TransferFunction(input);

            // Calculate the response function.
            UnwrappedMagPhaseTransferFunction responseFunc = calculateResponseFunction(input, out signalOverflow);
            //  Fit the transfer function to the output frequencies
            return new SampledTransferFunction(interpolator(design(outputSignalDomain, (ISpectrumVector)responseFunc)), outputSignalDomain);
        }

        private static UnwrappedMagPhaseTransferFunction calculateResponseFunction(IComplexVector input, out double overflow)
        {
            TransferFunction transferFunction = new TransferFunction(input);
            return transferFunction.ToMagPhase(out overflow);
        }

        private UnwrappedMagPhaseTransferFunction design(IFrequencyList outputSignalDomain, ISpectrumVector response)
        {
            return adjust.Design(response, outputSignalDomain);
        }

        private static LogInterpolator interpolator(UnwrappedMagPhaseTransferFunction response)
        {
            return new LogInterpolator(response);
        }
	}
}
