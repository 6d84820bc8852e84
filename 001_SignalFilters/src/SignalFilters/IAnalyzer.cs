using System.Numerics;


namespace SignalFilters
{
    /// <summary>
    ///     Defines the very basic data set of a group delay correction and shaping class.
    /// </summary>
    public interface IAnalyzer
    {
        /// <summary>
        ///     Gets the complex frequency response, based on the supplied response and calibrated frequencies, and the obtained jitter.
        /// </summary>
        /// <param name="response">The input response.</param>
        /// <param name="frequencies">The calibrated frequencies.</param>
        /// <param name="jitter">The calculated jitter in seconds.</param>
        /// <returns>The complex frequency response, based on the supplied calibrated frequencies.</returns>
        IComplexVector Analyze(IComplexVector response, IFrequencyList frequencies, out double jitter);
        
    }
}
