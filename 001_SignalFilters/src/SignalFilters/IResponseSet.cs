using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// Defines the data set, which results of the filtering process, undertaken by a filter group delay (& filter type) request.
    /// </summary>
    /// <typeparam name="T">The data type of the request.</typeparam>
    public interface IResponseSet<T> : System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Gets the complex typed data point, of a particular frequency index.
        /// </summary>
        /// <value>The complex typed data point, of a particular frequency index.</value>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        T this[int frequencyIndex] { get; }

        /// <summary>
        /// Gets the complex typed data point, of a particular frequency.
        /// </summary>
        /// <value>The complex typed data point, of a particular frequency.</value>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        T this[double frequency] { get; }

        /// <summary>
        ///     Gets the calibrated frequencies, for which the results were calculated.
        /// </summary>
        /// <value>Calibrated frequencies, for which the results were calculated.</value>
        IFrequencyList Frequencies { get; }

        /// <summary>
        /// Returns the position of the given frequency in Frequencies, to be used with the integer
        /// indexer. Both indexers are compiled under the same name "Value", and they differ only by
        /// parameter type.
        /// </summary>
        int IndexOf(double frequency);
    }
}
