using System.Collections.Generic;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a filter factory.
    /// </summary>
    public interface IRationalFitter
    {
        /// <summary>
        ///     Gets the filtering result for the supplied frequencies and samples.
        /// </summary>
        /// <param name="frequencies">The input frequencies.</param>
        /// <param name="samples">The samples.</param>
        /// <typeparam name="T">The data type of the samples.</typeparam>
        /// <returns>The resulting data set.</returns>
        IResponseSet<T> FitSamples<T>(IFrequencyList frequencies, System.Collections.Generic.IEnumerable<T> samples);
        /// <summary>
        ///     Gets the filtering result for the supplied data set.
        /// </summary>
        /// <param name="samples">The data set, including its calibrated frequencies.</param>
        /// <typeparam name="T">The data type of the samples.</typeparam>
        /// <returns>The resulting data set.</returns>
        IResponseSet<T> FitSeries<T>(IMutableResponseSet<T> samples);
    }
}
